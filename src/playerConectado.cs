/*
 * Shows the second player's connection state on a lobby slot, checked every frame. On a client it
 * watches players[1]'s name in Setup Info and locks the connect button once a name is present; on
 * the host it watches the server's client list, shows the second client's name and enables
 * Botao_PlayGame. Sprite 0 marks an empty slot and sprite 1 a filled one, and the label, sprite
 * and buttons are reset when the name or client goes away.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class playerConectado : MonoBehaviour
{
    [SerializeField]
    private bool is_client;
    [SerializeField]
    private setupInfo setup;
    [SerializeField]
    private Server_Wifi server;
    [SerializeField]
    private Cliente_Wifi cliente;
    [SerializeField]
    private GameObject botaoConectar;

    [SerializeField]
    private Sprite[] sprites;
    /// <summary>
    /// On a client, clearing players[1]'s name here makes the slot start in its empty state until a
    /// name arrives.
    /// </summary>
    void Awake()
    {
        setup = GameObject.Find("Setup Info").GetComponent<setupInfo>(); 
        
        if(is_client){//define setup
            setup.players[1].nomePlayer = "";
        }
        
    }
    /// <summary>
    /// Looks Setup Info up again on every enable, so the reference follows whichever object
    /// currently has that name.
    /// </summary>
    private void OnEnable() {
        setup = GameObject.Find("Setup Info").GetComponent<setupInfo>();
    }
    // Update is called once per frame
    void Update()
    {
        if(is_client){//mostrar setups nos botoes

            // Once players[1] has a name, the label shows players[0]'s name and the connect button
            // is locked, with its second child shown.
            if(setup.players[1].nomePlayer != ""){
                transform.GetChild(0).GetComponent<TMP_Text>().text = setup.players[0].nomePlayer;
                gameObject.GetComponent<Image>().sprite = sprites[1];
                botaoConectar.GetComponent<Button>().interactable = false;
                botaoConectar.transform.GetChild(1).gameObject.SetActive(true);
                
            }else{
                // The reset runs only while the label still has text, so it happens once per
                // disconnect instead of every frame.
                if(transform.GetChild(0).GetComponent<TMP_Text>().text != ""){
                    transform.GetChild(0).GetComponent<TMP_Text>().text = "";
                    gameObject.GetComponent<Image>().sprite = sprites[0];
                    botaoConectar.GetComponent<Button>().interactable = true;
                    botaoConectar.transform.GetChild(1).gameObject.SetActive(false);
                }
            }
        }else{// mostrar jogadores que se conectaram
            
            // Count above 1 guards the read of index 1; while that client's name is still empty,
            // nothing on the slot changes.
            if(server.clients.Count>1){
                if(server.clients[1].clientName != ""){
                    transform.GetChild(0).GetComponent<TMP_Text>().text = server.clients[1].clientName;
                    gameObject.GetComponent<Image>().sprite = sprites[1];
                    GameObject.Find("Botao_PlayGame").GetComponent<Button>().interactable = true;
                }
            }else{
                // When the list falls back to one entry, the host also clears its own stored
                // players[1] name and disables Botao_PlayGame again.
                if(transform.GetChild(0).GetComponent<TMP_Text>().text != ""){
                    GameObject.Find("Setup Info").GetComponent<setupInfo>().players[1].nomePlayer = "";
                    transform.GetChild(0).GetComponent<TMP_Text>().text = "";
                    gameObject.GetComponent<Image>().sprite = sprites[0];
                    GameObject.Find("Botao_PlayGame").GetComponent<Button>().interactable = false;
                }
            }
        }
    }
}
