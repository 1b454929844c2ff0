/*
 * Exercises the login flow of the main menu: the visitor and stored-login labels, the parental
 * question in front of the login panel, the confirm button's enabled state, and the outcomes of a
 * sign-in against a local SignInServer on a free loopback port. The constructor points
 * UNITY_WEBREQUEST_HOST at that port before any test body runs, and Dispose clears it before the
 * base cleanup. The PlayerPrefs keys "Logado" and "Email Usuario" decide whether the menu shows a
 * visitor or a stored user, and a successful sign-in writes both.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginTests : World
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test picks its own port and the
    /// SignInServer it starts listens on the same one.
    /// </summary>
    readonly int port = FreePort();

    public LoginTests() { Environment.SetEnvironmentVariable("UNITY_WEBREQUEST_HOST", "http://127.0.0.1:" + port); }

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("UNITY_WEBREQUEST_HOST", null);
        base.Dispose();
    }

    /// <summary>
    /// Binding to port 0 lets the operating system choose an unused port; it is read from the bound
    /// endpoint and released at once, so the SignInServer can bind it afterwards.
    /// </summary>
    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int free = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return free;
    }

    static logIn Box => Find("Painel LogIn").GetComponent<logIn>();

    /// <summary>Opens the login panel from the main menu and answers its parental gate.</summary>
    static void OpenLogin()
    {
        Press("Botao LogIn");
        GameObject gate = Find("Pop Up Parental Login");
        // The gate offers several "Respuesta" buttons, and the one whose first text is "15" is
        // pressed as the right answer; the assert below checks that the gate has closed.
        Press(Enumerable.Range(0, gate.transform.childCount).Select(i => gate.transform.GetChild(i).gameObject)
            .First(b => b.name.StartsWith("Respuesta") && Text(b, 0) == "15").name);
        Assert.Null(Find("Pop Up Parental Login"));
    }

    static bool WaitFor(Func<bool> done)
    {
        // Polls at most 500 times, one frame plus a 10 ms sleep each, which gives roughly five
        // seconds. The last check is returned, so a timeout yields false and makes the caller's
        // Assert fail.
        for (int i = 0; i < 500 && !done(); i++) { Host.Frames(1); System.Threading.Thread.Sleep(10); }
        return done();
    }

    static void TypeAndConfirm(string user, string password)
    {
        Scenes.Type("InputField (Nome Usuario)", user);
        Scenes.Type("InputField (Senha Usuario)", password);
        // One frame lets the confirm button react to the typed text before it is pressed; the next
        // test shows that its interactable state changes only after a frame.
        Host.Frames(1);
        Press("Botao Confirmar LogIn", 0);
    }

    [Fact]
    public void VisitorSeesFreeVersionAndStoredLoginSeesComplete()
    {
        Start();
        Assert.Equal("Visitante", Text(Find("Painel Menu Principal"), 0));
        Assert.Equal("Libre", Text(Find("Painel Menu Principal"), 1));
        PlayerPrefs.SetInt("Logado", 1);
        PlayerPrefs.SetString("Email Usuario", "ana@x.es");
        // The world is reset but keeps the prefs just written, so the second Start reads a stored
        // login as if the app had been reopened.
        Host.Reset(prefs);
        Start();
        Assert.Equal("ana@x.es", Text(Find("Painel Menu Principal"), 0));
        Assert.Equal("Completa", Text(Find("Painel Menu Principal"), 1));
    }

    [Fact]
    public void ConfirmIsEnabledOnlyWhileBothFieldsHoldText()
    {
        Start();
        OpenLogin();
        Button confirm = Get<Button>("Botao Confirmar LogIn");
        Assert.False(confirm.interactable);
        Scenes.Type("InputField (Nome Usuario)", "ana");
        Host.Frames(1);
        Assert.False(confirm.interactable);
        Scenes.Type("InputField (Senha Usuario)", "x");
        Host.Frames(1);
        Assert.True(confirm.interactable);
        // Emptying either field disables the button again.
        Scenes.Type("InputField (Nome Usuario)", "");
        Host.Frames(1);
        Assert.False(confirm.interactable);
    }

    [Fact]
    public void UnpaidAccountShowsTheNoProductFailure()
    {
        using (SignInServer.Start(port))
        {
            Start();
            OpenLogin();
            TypeAndConfirm("ana@x.es", "secreto");
            // The loading panel appears as soon as Confirm is pressed, before the server answers.
            Assert.NotNull(Find("Cargando LogIn"));
            Assert.True(WaitFor(() => Find("Pop Up LogIn Fallo") != null));
            Assert.Null(Find("Cargando LogIn"));
            Assert.Equal("Sin producto", Get<Image>("Pop Up LogIn Fallo").sprite.name);
            // The default of -1 shows that a failed sign-in writes "Logado" as 0 rather than
            // leaving the key unset.
            Assert.Equal(0, PlayerPrefs.GetInt("Logado", -1));
            Assert.Equal("MainMenu", Scene);
        }
    }

    [Fact]
    public void PaidAccountIsStoredAndGoesToTheMenuAfterTwoSeconds()
    {
        using (SignInServer.Start(port, paid: true))
        {
            Start();
            OpenLogin();
            TypeAndConfirm("ana@x.es", "secreto");
            Assert.True(WaitFor(() => Find("Pop Up LogIn Exito") != null));
            Assert.Equal("ana@x.es", PlayerPrefs.GetString("Email Usuario"));
            Assert.Equal(1, PlayerPrefs.GetInt("Logado", 0));
            // The switch to "Gameplay Menu" has to fall between 1.9 and 2.1 seconds after the
            // success popup appears.
            Host.Seconds(1.9f);
            Assert.Equal("MainMenu", Scene);
            Host.Seconds(0.2f);
            Assert.Equal("Gameplay Menu", Scene);
        }
    }

    [Fact]
    public void ServiceNotRunningShowsTheFailure()
    {
        Start();
        OpenLogin();
        TypeAndConfirm("ana", "x");
        // With nothing listening on the port, the request fails and the test waits for the logged
        // JSON error before checking that the failure popup is shown.
        Assert.True(WaitFor(() => Host.Logs.Any(l => l.StartsWith("[error] Erro JSON: "))));
        Assert.NotNull(Find("Pop Up LogIn Fallo"));
        Assert.Null(Find("Cargando LogIn"));
    }

    [Fact]
    public void LogOutAndCallLogInScreen()
    {
        PlayerPrefs.SetInt("Logado", 1);
        PlayerPrefs.SetString("Email Usuario", "ana@x.es");
        Start();
        // LogOut clears the stored login and turns the menu labels back to the visitor texts.
        Get<logIn>("LogIn Info").LogOut();
        Assert.Equal("Visitante", Text(Find("Painel Menu Principal"), 0));
        Assert.Equal("Libre", Text(Find("Painel Menu Principal"), 1));
        Assert.Equal(0, PlayerPrefs.GetInt("Logado", 0));
        Get<logIn>("LogIn Info").CallLogInScreen();
        Assert.NotNull(Find("Painel LogIn"));
        Assert.Null(Find("Painel Menu Principal"));

        // With "Logado" already set, CallLogInScreen skips the panel and goes to "Gameplay Menu"
        // after one frame.
        Host.Reset(prefs);
        PlayerPrefs.SetInt("Logado", 1);
        Start();
        Get<logIn>("LogIn Info").CallLogInScreen();
        Host.Frames(1);
        Assert.Equal("Gameplay Menu", Scene);
    }
}
