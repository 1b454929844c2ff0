/*
 * Holds the match settings chosen in the menus (mode, category, difficulty, rounds, duration,
 * server role) and the players array, and survives scene loads as a single kept instance. Other
 * scripts find it by the name "Setup Info" and read these fields, while the setters take values
 * from menu controls. It starts the background load of Gameplay through a scr_Botao that must sit
 * on the same object. Player names are mirrored in PlayerPrefs under "Nome Player" plus the index.
 * ReplayGame and ReplayGameWifi zero the per-player results before another round starts.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class setupInfo : MonoBehaviour
{
    public string modoDeJogo;
    public string categoriaSelecionada;
    public int categoriaIndex;
    public int dificuldadeSelecionada;
    public int roundsSelecionados;
    public int duracaoRounds;
    public bool is_server;
    public playersInfo[] players;

    public static setupInfo instance;
    Cliente_Wifi cliente;
    Server_Wifi server;

    // Start is called before the first frame update
    void Start()
    {
        // The newer copy wins: the older instance's object is destroyed and this one becomes the
        // instance.
        if (instance != null) 
        {
            Destroy(instance.gameObject); //Destruir repetidos
            instance = this;
        }
        else
        {
            instance = this;
        }
        DontDestroyOnLoad(gameObject);

        // Gameplay starts loading in the background at once, so a later StartLoadedScene can
        // release it.
        GetComponent<scr_Botao>().LoadTelaBG("Gameplay");
        Debug.Log("Loading BG");
        players[0].nomePlayer = PlayerPrefs.GetString("Nome Player" + 0);
    }

    private void Update()
    {
        if(SceneManager.GetActiveScene().name == "Gameplay Menu")
        {
            // Back in Gameplay Menu the background load is started again whenever only one scene
            // is counted.
            if (SceneManager.sceneCount < 2)
            {
                GetComponent<scr_Botao>().LoadTelaBG("Gameplay");
            }
        }
    }

    

    public void SetModoDeJogo(string textoInput)
    {
        modoDeJogo = textoInput;
    }

    public void PopularNome(int indexPlayer)
    {
        
        // Field names count from 1 while player indices count from 0: index 0 finds "InputField
        // (1)".
        GameObject input = GameObject.Find("InputField (" + (indexPlayer+1) + ")");
        input.GetComponent<TMP_InputField>().text = PlayerPrefs.GetString("Nome Player" + indexPlayer);
        // Children 2 and 3 of the field are hidden once the stored name fills it.
        input.transform.GetChild(2).gameObject.SetActive(false);
        input.transform.GetChild(3).gameObject.SetActive(false);
        players[indexPlayer].nomePlayer = input.GetComponent<TMP_InputField>().text;
    }

    public void SetNameMultiplayer(int indexPlayer)
    {
        
        GameObject input = GameObject.Find("InputField (" + (indexPlayer + 1) + ")");
        players[indexPlayer].nomePlayer = input.GetComponent<TMP_InputField>().text;
        PlayerPrefs.SetString("Nome Player" + indexPlayer, input.GetComponent<TMP_InputField>().text);
    }

    public void EraseNameMultiplayer(int indexPlayer)
    {

        GameObject input = GameObject.Find("InputField (" + (indexPlayer + 1) + ")");
        players[indexPlayer].nomePlayer = "";
        PlayerPrefs.SetString("Nome Player" + indexPlayer, null);
        input.GetComponent<TMP_InputField>().text = null;
    }

    public void DesativarPlayer(int indexPlayer)
    {
        players[indexPlayer].nomePlayer = "";
    }

    public void SetCategoria(string nomeCategoria)
    {
        categoriaSelecionada = nomeCategoria;
    }

    public void SetCategoriaIndex(int index)
    {
        categoriaIndex = index;
    }

    public void SetDificuldade(int dificuldade)
    {
        dificuldadeSelecionada = dificuldade;
    }

    public void SetRounds(int rounds)
    {
        roundsSelecionados = rounds;
    }

    public void SetDuracaoRounds(int duracao)
    {
        duracaoRounds = duracao;
    }

    public void ReplayGame()
    {
        // In Competition Wifi nothing is reset locally here; only "&RESET_GAME" is sent over the
        // connection.
        if(modoDeJogo == "Competition Wifi")
        {
            if(is_server)
                cliente = GameObject.Find("Server (Wifi)").GetComponent<Cliente_Wifi>();
            else
                cliente = GameObject.Find("Cliente (Wifi)").GetComponent<Cliente_Wifi>();

            if(cliente != null)
            {
                cliente.Send("&RESET_GAME");
            }
        }
        else
        {
            //Reset info
            foreach (playersInfo player in players)
            {
                player.pontuacaoPlayer = 0;
                player.tempoPlayer = 0;
                for (int j = 0; j < player.respostas.Length; j++)
                {
                    player.respostas[j] = 0;
                }
            }

            // With only the current scene loaded, Gameplay is loaded directly; otherwise the scene
            // already loading in the background is released.
            if (SceneManager.sceneCount < 2)
            {
                GetComponent<scr_Botao>().MudarTela("Gameplay");
            }
            else
            {
                GetComponent<scr_Botao>().StartLoadedScene();
            }
        }
        
    }

    public void ReplayGameWifi()
    {
        //Reset info
        foreach (playersInfo player in players)
        {
            player.pontuacaoPlayer = 0;
            player.tempoPlayer = 0;
            for (int j = 0; j < player.respostas.Length; j++)
            {
                player.respostas[j] = 0;
            }
        }

        // Only the server also clears its count of players in the match.
        if (is_server)
        {
            server = GameObject.Find("Server (Wifi)").GetComponent<Server_Wifi>();
            server.playersJogando = 0;
        }
            

        if (SceneManager.sceneCount < 2)
        {
            GetComponent<scr_Botao>().MudarTela("Gameplay");
        }
        else
        {
            GetComponent<scr_Botao>().StartLoadedScene();
        }
    }

}
