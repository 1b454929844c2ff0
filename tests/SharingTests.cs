/*
 * Tests the parental gate in front of outside links and sharing, and the links it guards: the
 * feedback mail link, the share sheet with a PNG written to the temporary cache, plain URLs, the
 * login gate, email and SMS sharing, search links and the web view. OpenGate calls
 * ChamarParentalControl with a key or URL on the main menu panel, and Answer picks a right or
 * wrong answer button to check. Host.Shown records what the app opened, so the tests compare
 * against its last entry.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SharingTests : World
{
    static GameObject Gate => Find("Painel Parental Control");

    /// <summary>
    /// The answer "15" counts as right; First returns the first button that matches the requested
    /// kind.
    /// </summary>
    static GameObject Answer(GameObject popup, bool right)
    {
        return Enumerable.Range(0, popup.transform.childCount).Select(i => popup.transform.GetChild(i).gameObject)
            .First(b => b.name.StartsWith("Respuesta") && (Text(b, 0) == "15") == right);
    }

    static void OpenGate(string url)
    {
        Get<scr_Botao>("Painel Menu Principal").ChamarParentalControl(url);
        Host.Frames(1);
    }

    [Fact]
    public void GateShufflesEveryAnswerOntoTheButtonsOnce()
    {
        Start();
        OpenGate("FeedBack");
        GameObject popup = Gate.transform.GetChild(0).gameObject;
        Assert.True(popup.activeInHierarchy);
        Assert.Equal("FeedBack", popup.GetComponent<parentalControl>().url);
        // The texts are sorted so that the shuffled order doesn't matter; each of the four answers
        // must appear exactly once.
        var texts = Enumerable.Range(1, 4).Select(i => Text(Find("Respuesta (" + i + ")"), 0)).OrderBy(t => t);
        Assert.Equal(new[] { "12", "13", "15", "17" }, texts);
    }

    [Fact]
    public void RightAnswerToFeedbackOpensTheMailLink()
    {
        Start();
        OpenGate("FeedBack");
        Answer(Gate.transform.GetChild(0).gameObject, true).GetComponent<scr_Botao>().ChecarParentalControl();
        Assert.Equal("OpenURL mailto:feedback@publisher-br.example?subject=Feedback%20Juega%20y%20Aprende", Host.Shown.Last());
        Assert.False(Gate.transform.GetChild(0).gameObject.activeInHierarchy);
    }

    [Fact]
    public void RightAnswerToShareWritesThePngAndOpensTheShareSheet()
    {
        Start();
        string file = Path.Combine(Application.temporaryCachePath, "shared img.png");
        File.Delete(file);
        OpenGate("Share");
        Answer(Gate.transform.GetChild(0).gameObject, true).GetComponent<scr_Botao>().ChecarParentalControl();
        // The image is not written during the check but one frame later; its first bytes must be
        // the PNG signature.
        Assert.False(File.Exists(file));
        Host.Frames(1);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file).Take(4));
        Assert.StartsWith("share sheet: files [" + file + "] subject \"Juega y Aprende\" text \"Juega y Aprende: jogo educativo", Host.Shown.Last());
        // The share result is logged as well as shown.
        Assert.Contains("Share result: Unknown, selected app: ", Host.Logs);
    }

    [Fact]
    public void RightAnswerToALinkOpensIt()
    {
        Start();
        OpenGate(Scenes.Site);
        Answer(Gate.transform.GetChild(0).gameObject, true).GetComponent<scr_Botao>().ChecarParentalControl();
        Assert.Equal("OpenURL " + Scenes.Site, Host.Shown.Last());
    }

    [Fact]
    public void WrongAnswerGoesBackWithoutOpeningAnything()
    {
        Start();
        OpenGate(Scenes.Site);
        Answer(Gate.transform.GetChild(0).gameObject, false).GetComponent<scr_Botao>().ChecarParentalControl();
        // A wrong answer leaves the question popup showing and the login popup closed.
        Assert.True(Gate.transform.GetChild(0).gameObject.activeInHierarchy);
        Assert.False(Gate.transform.GetChild(1).gameObject.activeInHierarchy);
        Assert.DoesNotContain(Host.Shown, s => s.StartsWith("OpenURL"));
    }

    [Fact]
    public void LoginGateRightAnswerClosesItAndWrongAnswerReturnsToTheMainMenu()
    {
        Start();
        Press("Botao LogIn");
        // The login gate is the second child of the parental panel.
        GameObject login = Gate.transform.GetChild(1).gameObject;
        Assert.True(login.activeInHierarchy);
        Answer(login, true).GetComponent<scr_Botao>().ChecarParentalControl();
        Assert.False(login.activeInHierarchy);
        Assert.NotNull(Find("Painel LogIn"));

        Press("Botao Volver");
        Press("Botao LogIn");
        // A wrong answer to the login gate closes it and returns to the main menu without opening
        // the login panel.
        Answer(login, false).GetComponent<scr_Botao>().ChecarParentalControl();
        Assert.False(login.activeInHierarchy);
        Assert.Null(Find("Painel LogIn"));
        Assert.NotNull(Find("Painel Menu Principal"));
    }

    [Fact]
    public void ShareByEmailAndSmsAndSearchLinks()
    {
        Start();
        Press("Botao Compartir Email");
        Assert.StartsWith("OpenURL mailto:?subject=Juega%20y%20Aprende&body=Play%20and%20Learn:%20jogo%20educativo", Host.Shown.Last());
        Press("Botao Compartir SMS");
        Assert.Equal("OpenURL sms:?body=Juega%20y%20Aprende%3A%20jogo%20educativo%20em%20realidade%20aumentada%20da%20Dalnetra.%20Para%20conhecer%20melhor%20o%20produto%2C%20acesse%20https%3A%2F%2Fwww.publisher-es.example%2Fjuegayaprende%2F", Host.Shown.Last());
        sendEmail.RemoverEspacosLink("https://www.google.com/search?q=juega y aprende");
        // RemoverEspacosLink replaces each space in the link with "+" before opening it.
        Assert.Equal("OpenURL https://www.google.com/search?q=juega+y+aprende", Host.Shown.Last());
    }

    [Fact]
    public void WebViewStartsStopsAndReusesItsView()
    {
        Start();
        Press("Botao Web");
        UniWebView view = Get<webViewController>("Web").webView;
        Assert.True(view.visible);
        Assert.Equal(Scenes.Site, view.url);
        Assert.Same(Find("Web View Frame").transform, view.ReferenceRectTransform);
        // Closing hides the view, records "web view stopped" and removes the web view panel.
        Press("Botao Cerrar Web");
        Assert.False(view.visible);
        Assert.Contains("web view stopped", Host.Shown);
        Assert.Null(Find("Painel WebView"));
        Get<webViewController>("Web").StartWebView("https://otro.example/");
        // Starting again reuses the same view object and only changes its URL and visibility.
        Assert.Same(view, Get<webViewController>("Web").webView);
        Assert.Equal("https://otro.example/", view.url);
        Assert.True(view.visible);
    }
}
