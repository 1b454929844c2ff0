/*
 * Handles sign-in: the serializable classes mirror the JSON returned by the login service, and
 * logIn drives the login panels and the stored login state. Start and LogOut read the PlayerPrefs
 * keys "Logado" and "Email Usuario" to set the shown email, the version label and the logout
 * button. LogIn starts getData, which sends the entered name and password as escaped query
 * parameters, wraps the reply array so JsonUtility can parse it, and accepts the login only when
 * authentication reports success and an entry has the expected publication id. On success the
 * email and a logged-in flag are saved and the "Gameplay Menu" scene loads after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[System.Serializable]
public class LoginInfo {
    /// <summary>
    /// Named to match the "userData" key that getData wraps around the raw reply, so JsonUtility
    /// can fill this array.
    /// </summary>
    public UserData[] userData;
}

[System.Serializable]
public class UserData {
    public AutenticationInfo[] autenticacao;
    public string publicationId;
    public string IdVolumeColecao;
    public int expireDate;
    public string IdColecaoCatalogo;
    public Profiles[] profiles;
    public string message;
    /// <summary>
    /// A non-null result on the first entry makes getData treat the reply as a failed
    /// authentication.
    /// </summary>
    public string result;
}

[System.Serializable]
public class AutenticationInfo {
    public string Login;
    public string result;
    public string fotoPerfil;
    public string RG;
    public string[] PerfilAcademico;
    public string IdCidade;
    public bool isMultisession;
    public int CodOrigemCadastro;
    public string TelCelular;
    public bool EhEducadorAutonomo;
    public string Endereco;
    public string Complemento;
    public int CodComoConheceuSeldara;
    public string IdUsuarioLiferay;
    public bool RecebeSMS;
    public bool EhRedePublica;
    public string NomePerfil;
    public string userId;
    public string name;
    public string fotoPerfilUrl;
    public string TelResidencial;
    public string DtCadastro;
    public bool EhRedePrivada;
    public string[] groups;
    public string IdUsuarioClubeSeldara;
    public bool PossuiEscola;
    public string Numero;
    public string DtAteracao;
    public string EmailSecundario;
    public string IdPerfil;
    public string UF;
    public bool isDisable;
    public bool EhUsuarioCompartilhado;
    public bool EhNaoSeAplica;
    public string Cidade;
    public string CPF;
    public string email;
    public string sessionId;
    public string CEP;
    public string IdUsuarioTerritorioLeitura;
    public string Sexo;
    public bool RecebeEmail;
    public string Bairro;
}

[System.Serializable]
public class Profiles {
    public string profileId;
    public string IdPerfil;
}

public class logIn : MonoBehaviour
{
    public Sprite[] notificacoesErroLogin;

    public bool boxLogin;
    public GameObject painelMainMenu;
    public GameObject painelLogIn;
    public GameObject successLogInPopUp;
    public GameObject failLogInPopUp;
    public GameObject loadingLogin;
    public TMP_Text emailUsuario;
    public TMP_Text versaoApp;
    public Button botaoConfirmarLogin;
    public Button botaoLogout;
    
    public string nomeLogIn;
    public string senhaLogIn;
    public int logado;

    void Start() {
        // Only the box-login variant looks up the confirm button; elsewhere it stays null and
        // Update skips the field check.
        if (boxLogin) {
            botaoConfirmarLogin = GameObject.Find("Botao Confirmar LogIn").GetComponent<Button>();
        }
        // Logado is 1 after a successful login and 0 or absent otherwise; a missing email falls
        // back to "Visitante".
        logado = PlayerPrefs.GetInt("Logado", 0);
        emailUsuario.text = PlayerPrefs.GetString("Email Usuario", "Visitante");
        if(logado == 1) {
            botaoLogout.interactable = true;
            versaoApp.text = "Completa";
        } else {
            botaoLogout.interactable = false;
            versaoApp.text = "Libre";
        }
        
    }

    void Update() {
        if(botaoConfirmarLogin != null) { // so tem nessa sala
            // Both fields are found by name every frame, and the button is usable only while
            // neither text is empty.
            if(GameObject.Find("InputField (Nome Usuario)").GetComponent<TMP_InputField>().text != "" && GameObject.Find("InputField (Senha Usuario)").GetComponent<TMP_InputField>().text != "") {
                botaoConfirmarLogin.interactable = true;
            } else {
                botaoConfirmarLogin.interactable = false;
            }
        }
    }

    public void LogIn() {
        StartCoroutine(getData());
    }

    public void LogOut() {
        PlayerPrefs.DeleteKey("Email Usuario");
        PlayerPrefs.DeleteKey("Logado");
        // Reading the deleted keys back yields the defaults, 0 and "Visitante", so the UI returns
        // to the guest state.
        logado = PlayerPrefs.GetInt("Logado", 0);
        emailUsuario.text = PlayerPrefs.GetString("Email Usuario", "Visitante");
        botaoLogout.interactable = false;
        versaoApp.text = "Libre";

    }

    public void CallLogInScreen() {
        // A stored login skips the login panel and goes straight to the menu scene.
        if (logado == 1) {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Gameplay Menu");
        } else {
            painelMainMenu.SetActive(false);
            painelLogIn.SetActive(true);
        }
    }

    /// <summary>
    /// getData uses whatever these two setters last copied from the input fields.
    /// </summary>
    public void SetNomeLogIn() {
        GameObject go = GameObject.Find("InputField (Nome Usuario)");
        nomeLogIn = go.GetComponent<TMP_InputField>().text;
    }

    public void SetSenhaLogIn() {
        GameObject go = GameObject.Find("InputField (Senha Usuario)");
        senhaLogIn = go.GetComponent<TMP_InputField>().text;
    }


    IEnumerator getData() {
        // Empty credentials are replaced by "a", so a request is still sent and the reply decides
        // the outcome.
        if(nomeLogIn == "") {
            nomeLogIn = "a";
        }
        if(senhaLogIn == "") {
            senhaLogIn = "a";
        }
        loadingLogin.SetActive(true);
        string StringURL = "https://auth.example/CustomServices/Corporativo/Usuario/jsp/GerenciaJson.jsp?Method=GetPublishings&showDetails=true&Login=" + UnityEngine.Networking.UnityWebRequest.EscapeURL(nomeLogIn) + "&Email=&Password=" + UnityEngine.Networking.UnityWebRequest.EscapeURL(senhaLogIn);
        UnityEngine.Networking.UnityWebRequest uwr = new UnityEngine.Networking.UnityWebRequest(StringURL, "GET");
        uwr.downloadHandler = new UnityEngine.Networking.DownloadHandlerBuffer();
        yield return uwr.SendWebRequest();

        // Network or HTTP failures show the fail popup with its current sprite and hide the
        // loading indicator.
        if (uwr.isNetworkError || uwr.isHttpError) {//Error.  
            Debug.LogError("Erro JSON: " + uwr.error);
            failLogInPopUp.SetActive(true);
            loadingLogin.SetActive(false);
        } else {//Success.  
            string JsonString = ("{\"userData\":" + uwr.downloadHandler.text + "}");// Unity não suporta JSON array como primeiro elemento, então é preciso antes distrinchar

            Debug.Log("Succes Json");

            LoginInfo JsonAPIdata = JsonUtility.FromJson<LoginInfo>(JsonString); // aqui ele aplica o conteúdo do json a uma classe criada

            string auth = null;
            string publication = null;
            // auth comes from the first entry's first autenticacao record; if the first entry has
            // its own result, auth stays null and the else branch below reports a failure with
            // sprite 1.
            if (JsonAPIdata.userData[0].result == null) {
                auth = JsonAPIdata.userData[0].autenticacao[0].result;
                publication = JsonAPIdata.userData[JsonAPIdata.userData.Length - 1].publicationId;
            }

            if (auth == "success") {
                // Each entry is checked for the expected publication id; a non-match shows the
                // fail popup with sprite 0 and a match hides it, so for an unrelated entry
                // followed by the expected one the user ends on the success popup.
                for (int i = 0; i < JsonAPIdata.userData.Length; i++) {
                    publication = JsonAPIdata.userData[i].publicationId;
                    if (publication == "PLAYLEAR U") {
                        PlayerPrefs.SetString("Email Usuario", JsonAPIdata.userData[0].autenticacao[0].email); // guardar e-mail usuario
                        PlayerPrefs.SetInt("Logado", 1);

                        loadingLogin.SetActive(false);
                        successLogInPopUp.SetActive(true);
                        failLogInPopUp.SetActive(false);

                        StartCoroutine(loadSceneAfterDelay(2f));
                        // Setting i to the array length ends the loop after the first match.
                        i = JsonAPIdata.userData.Length;
                    } else {
                        PlayerPrefs.SetInt("Logado", 0);
                        failLogInPopUp.GetComponent<Image>().sprite = notificacoesErroLogin[0];
                        failLogInPopUp.SetActive(true);
                        loadingLogin.SetActive(false);
                    }
                }
            } else {
                Debug.Log("asdsad");
                PlayerPrefs.SetInt("Logado", 0);
                failLogInPopUp.GetComponent<Image>().sprite = notificacoesErroLogin[1];
                failLogInPopUp.SetActive(true);
                loadingLogin.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The two-second wait keeps the success popup visible before the scene changes.
    /// </summary>
    IEnumerator loadSceneAfterDelay(float waitbySecs) {
        yield return new WaitForSeconds(waitbySecs);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Gameplay Menu");
    }
}
