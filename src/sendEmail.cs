using UnityEngine;
using UnityEngine.Networking;
using TMPro;

//http://www.unitygeek.com/email-composer-unity3d/
//http://www.unitygeek.com/unity_c_sharp/email-compose-unity3d-application/

public class sendEmail : MonoBehaviour
{
    private const string kReceiverEmailAddress = "feedback@publisher-br.example";

    public void MandarFeedBack()
    {
        string emailDestinatario = kReceiverEmailAddress;
        string assunto = "Feedback Juega y Aprende";
        string link = "mailto:" + emailDestinatario + "?subject=" + assunto;
        RemoverEspacosLink(link); //No lugar de " " no link é adicionado o hexa "%20", para uma leitura correta do sistema, e depois removido por aqui.
    }

    public void ShareAppEmail()
    {
        // An empty recipient gives "mailto:?subject=...", which leaves the address for the user to
        // enter.
        string emailDestinatario = "";
        string assunto = "Juega y Aprende";
        string mensagem = "Play and Learn: jogo educativo em realidade aumentada da Dalnetra. Para conhecer melhor o produto, acesse www.publisher-br.example/playandlearn";
        string link = "mailto:" + emailDestinatario + "?subject=" + assunto + "&body=" + mensagem;
        RemoverEspacosLink(link);
    }

    /// <summary>
    /// Only spaces are encoded: "+" for google search links, "%20" for everything else. Other
    /// characters pass through unchanged.
    /// </summary>
    public static void RemoverEspacosLink(string link)
    {
        
        //Ativo quando o usuario clica em compartilhar.
        bool id = link.Contains("google.com/search");
        Application.OpenURL(link.Replace(" ", (id ? "+" : "%20")));
    }
}
