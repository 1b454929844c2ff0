/*
 * Collects the button handlers that move between scenes and menus, mostly by finding shared
 * objects by name such as "Setup Info", "Post Game Info" and the Wi-Fi client or server. A scene
 * change either loads directly or goes through a background load: LoadTelaBG starts
 * MudarTelaBackground, which holds the loaded scene inactive until StartLoadedScene sets the
 * static changeScreen flag. In Competition Wifi mode, leaving a match closes or quits the
 * connection and, for a client, moves its own name from slot 1 to slot 0. Other handlers fill
 * dropdown text, gate links behind the parental control panel, switch category and toggle pop-ups.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using System.Collections;

public class scr_Botao : MonoBehaviour
{
    public bool btnSndGameplay;
    /// <summary>
    /// Shared by every scr_Botao and read by the background-load coroutine; setting it true
    /// releases the held scene.
    /// </summary>
    public static bool changeScreen;
    string proxTela;

    private void OnEnable()
    {
        // Any scr_Botao that becomes enabled clears the flag, even while a background load is
        // waiting.
        changeScreen = false;

        if (btnSndGameplay)
        {
            AnimationPlay("Played");
        }
    }

    //Muda o modo de jogo e carrega a tela de gameplay que é mais complexa de verificar
    public void ChangeGameMode()
    {
        postGameInfo post = GameObject.Find("Post Game Info").GetComponent<postGameInfo>();
        GameObject setup = GameObject.Find("Setup Info");
        setupInfo setupScript = setup.GetComponent<setupInfo>();

        if (setupScript.modoDeJogo == "Competition Wifi") 
        {
            // During the match a client's own name sits in slot 1, so it is moved to slot 0 and
            // slot 1 is cleared before the socket closes.
            if (!setupScript.is_server) {
                Cliente_Wifi cliScript = GameObject.Find("Cliente (Wifi)").GetComponent<Cliente_Wifi>();
                setupScript.players[0].nomePlayer = setupScript.players[1].nomePlayer;
                setupScript.players[1].nomePlayer = "";

                cliScript.CloseSocket();
                Debug.Log("Fechar cliente");
            }
            else {
                // The server object also carries a Cliente_Wifi component, and its socket is
                // closed the same way.
                GameObject.Find("Server (Wifi)").GetComponent<Cliente_Wifi>().CloseSocket();
                Debug.Log("Fechar cliente");
                
            }
        }
        // These two fields tell the Gameplay Menu scene which mode to come back to.
        post.voltandoModoJogo = true;
        post.modoDeJogo = setupScript.modoDeJogo;
        SceneManager.LoadScene("Gameplay Menu");
    }

    //Trocar a tela a partir do script que herda os botões
    public void MudarTela(string proxTela)
    {
        GameObject setup = GameObject.Find("Setup Info");
        // Without a Setup Info object there is no mode to inspect, so the scene loads at once.
        if(setup == null) {
            SceneManager.LoadScene(proxTela);
            return;
        }
        
        setupInfo setupScript = setup.GetComponent<setupInfo>();
        if (setupScript.modoDeJogo == "Competition Wifi") 
        {
            // The name moves only for a client leaving Pos Gameplay for the menus. Leaving Gameplay,
            // and a replay (Pos Gameplay to Gameplay), keep both slots unchanged.
            if (SceneManager.GetActiveScene().name == "Gameplay" || SceneManager.GetActiveScene().name == "Pos Gameplay")
            {
                if (setupScript.is_server == false)
                {
                    if (SceneManager.GetActiveScene().name != "Gameplay" && proxTela != "Gameplay")
                    {
                        setupScript.players[0].nomePlayer = setupScript.players[1].nomePlayer;
                        setupScript.players[1].nomePlayer = "";
                    }
                }
            }
        } // IF CompetitionWifi
        SceneManager.LoadScene(proxTela);
    }

    //Resetar jogo
    public void ResetGame()
    {
        setupInfo setup = GameObject.Find("Setup Info").GetComponent<setupInfo>();
        setup.ReplayGame();
    }

    //carregar a tela e setar qual sera a próxima, de acordo com "relatoriosFinais"
    public void LoadTelaBG(string proxTela)
    {
        // A background load starts only while a single scene is counted, so a repeated call does
        // nothing once another scene is counted.
        if (SceneManager.sceneCount < 2)
        {
            StartCoroutine(MudarTelaBackground(proxTela));
        }
    }

    //Selecionar as opçoes dos menus dropdown
    public void SelecionarOpcao(string opcaoEscolhida)
    {
        // The first TMP_Text on this object or its children shows the chosen option and is set to
        // black.
        gameObject.GetComponentInChildren<TMP_Text>().text = opcaoEscolhida;
        gameObject.GetComponentInChildren<TMP_Text>().color = Color.black;
    }

    public void ChamarParentalControl(string url)
    {
        // The panel's first child is the popup being shown; the url is stored on its
        // parentalControl for ChecarParentalControl to read.
        GameObject panelPC = GameObject.Find("Painel Parental Control").transform.GetChild(0).gameObject;

        panelPC.SetActive(true);
        GameObject.Find("Painel Parental Control").GetComponentInChildren<parentalControl>().url = url;
    }

    public void ChecarParentalControl()
    {
        // The check passes only when the first child of this object's own transform reads exactly
        // "15", since GetComponentInParent<Transform> returns this object's transform.
        if (GetComponentInParent<Transform>().GetChild(0).GetComponent<TMP_Text>().text == "15")
        {
            switch (GetComponentInParent<parentalControl>().url)
            {
                case "FeedBack":
                    GameObject.Find("LogIn Info").GetComponent<sendEmail>().MandarFeedBack();
                    GameObject.Find("Painel Parental Control").transform.GetChild(0).gameObject.SetActive(false);
                    break;
                case "Share":
                    GameObject.Find("LogIn Info").GetComponent<shareApp>().ShareApp();
                    GameObject.Find("Painel Parental Control").transform.GetChild(0).gameObject.SetActive(false);
                    break;
                // For "Login" a correct answer only hides the panel's second child, and no link is
                // opened.
                case "Login":
                    GameObject.Find("Painel Parental Control").transform.GetChild(1).gameObject.SetActive(false);
                    break;
                default:
                    // Any other url value is treated as a link and opened after the popup is
                    // hidden.
                    string link = GetComponentInParent<parentalControl>().url;
                    GameObject.Find("Painel Parental Control").transform.GetChild(0).gameObject.SetActive(false);
                    Application.OpenURL(link);
                    break;
            }
        }
        else
        {
            string site = GetComponentInParent<parentalControl>().url;
            // On a wrong answer the panel goes back to its first child; for "Login" the first
            // child of "Paineis" is also shown and its second hidden.
            if (site == "Login")
            {
                GameObject.Find("Paineis").transform.GetChild(0).gameObject.SetActive(true);
                GameObject.Find("Paineis").transform.GetChild(1).gameObject.SetActive(false);
                GameObject.Find("Painel Parental Control").transform.GetChild(1).gameObject.SetActive(false);
                GameObject.Find("Painel Parental Control").transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                GameObject.Find("Painel Parental Control").transform.GetChild(1).gameObject.SetActive(false);
                GameObject.Find("Painel Parental Control").transform.GetChild(0).gameObject.SetActive(true);
            }
        }
    }

    //Mudar a categoria do gameplay manager
    public void MudarCategoria(string opcaoEscolhida)
    {
        gameplayManager gameManager = GetComponentInParent<gameplayManager>();
        setupInfo setup = GameObject.Find("Setup Info").GetComponent<setupInfo>();
        gameObject.GetComponentInChildren<TMP_Text>().text = opcaoEscolhida;
        gameManager.categoriaSelecionada = opcaoEscolhida;
        // The question queue is emptied so the next question comes from the new category; in
        // Competition Wifi no next question is requested here.
        gameManager.filaPerguntas.Clear();
        gameManager.notificacoes.Voltar(); 
        if(setup.modoDeJogo != "Competition Wifi") {
            gameManager.ChamarProximaPergunta();
        }
        
        
    }

    public void AbrirFecharPopUp(string PopUp)
    {
        GameObject popupScene;
        popupScene = GameObject.Find("Pop Up " + PopUp);

        // GameObject.Find returns only active objects, so a found pop-up is open and gets closed;
        // otherwise this object's first child is shown.
        if(popupScene != null) {
            popupScene.SetActive(false);
        }
        else {
            transform.GetChild(0).gameObject.SetActive(true);
        }

        Debug.Log(popupScene);
    }


    
    public void AnimationPlay(string nomeAnimacao)
    {
        gameObject.GetComponent<Animator>().SetTrigger(nomeAnimacao);
    }

    private IEnumerator MudarTelaBackground(string proxTela)
    {
        //Precisa estar Addicionado à Build, nas cenas cuja o nome é Proxtela;
        //https://stackoverflow.com/questions/64278608/how-can-i-get-the-coroutines-to-reach-the-conditions-to-load-a-scene
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(proxTela);
        // Activation is held so the scene finishes loading in the background without replacing the
        // current one.
        asyncLoad.allowSceneActivation = false;
        // While activation is held Unity keeps isDone false, so in practice the loop waits for
        // changeScreen.
        while (!asyncLoad.isDone && !changeScreen)
        {
            asyncLoad.allowSceneActivation = false;
            
            yield return null;
        }
        // After release the scene activates; a "Canvas Loading" object, if found, gets its first
        // child shown.
        asyncLoad.allowSceneActivation = true;
        
        GameObject canvasTelaLoading = GameObject.Find("Canvas Loading");
        if(canvasTelaLoading != null) {
            canvasTelaLoading.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    public void StartLoadedScene()
    {
        GameObject painelAR = GameObject.Find("Painel AR Control");
        GameObject canvasWifi = GameObject.Find("Painel Entrar na Sala Wifi");
        if(canvasWifi != null)
            canvasWifi.SetActive(false);

        // With an AR control panel present its first child is shown instead, and changeScreen
        // stays false.
        if (painelAR != null)
        {
            painelAR.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            changeScreen = true;
        }
    }

    public void DesconectarPartidaWifi()
    {
        GameObject setup = GameObject.Find("Setup Info");
        setupInfo setupScript = setup.GetComponent<setupInfo>();
        // Outside Competition Wifi there is no connection to leave.
        if (setupScript.modoDeJogo != "Competition Wifi") { return; }

        Cliente_Wifi cliScript;

        // Both roles use a Cliente_Wifi component, taken from the server or client object by
        // is_server.
        if (setupScript.is_server)
            cliScript = GameObject.Find("Server (Wifi)").GetComponent<Cliente_Wifi>();
        else
            cliScript = GameObject.Find("Cliente (Wifi)").GetComponent<Cliente_Wifi>();

        cliScript.SairDaPartida();
    }
}
