/*
 * Covers the menu scenes: the setup choices kept on setupInfo, player names saved under "Nome
 * Player" plus the slot index, the panel that setGameMode turns on, popup toggling, the held
 * loading of the Gameplay scene, the splash fade, persistent canvases, the old-macOS warning and
 * quitting. ToMenu brings each test to "Gameplay Menu" from a fresh start. Host.Reset(prefs) works
 * as an app restart that keeps the saved prefs, so a test can check what the next Start restores.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : World
{
    /// <summary>
    /// The component is looked up on every use, so after a reset it refers to the setupInfo of the
    /// new scene.
    /// </summary>
    static setupInfo Setup => Get<setupInfo>("Setup Info");

    static void ToMenu()
    {
        Start();
        Press("Botao Jugar");
        Assert.Equal("Gameplay Menu", Scene);
    }

    [Fact]
    public void SetupHandlersFillTheChoices()
    {
        ToMenu();
        Press("Botao Competition Multi");
        Press("Opcion Frutas", 0);
        Press("Opcion Avanzado", 0);
        Press("Opcion 5 rondas", 0);
        Press("Opcion 120 segundos", 0);
        Assert.Equal("Competition Multi", Setup.modoDeJogo);
        Assert.Equal("Frutas", Setup.categoriaSelecionada);
        // The options map to numbers: "Frutas" gives category index 2, and "Avanzado" gives
        // difficulty 3.
        Assert.Equal(2, Setup.categoriaIndex);
        Assert.Equal(3, Setup.dificuldadeSelecionada);
        Assert.Equal(5, Setup.roundsSelecionados);
        Assert.Equal(120, Setup.duracaoRounds);
        TMP_Text escolha = Find("Dropdown Categoria").transform.GetChild(0).GetComponent<TMP_Text>();
        Assert.Equal("Frutas", escolha.text);
        // Once a category is chosen, the dropdown's caption shows it in black.
        Assert.Equal(Color.black, escolha.color);
    }

    [Fact]
    public void NamesAreSavedAndRestoredAtTheNextStart()
    {
        ToMenu();
        Press("Botao Competition");
        Scenes.Type("InputField (1)", "Ana");
        // A name is saved as soon as it is typed, with no confirm step. Field "InputField (1)" is
        // slot 0, so its key is "Nome Player0".
        Assert.Equal("Ana", PlayerPrefs.GetString("Nome Player0"));
        Host.Reset(prefs);
        ToMenu();
        Assert.Equal("Ana", Setup.players[0].nomePlayer);
        Press("Botao Survival");
        GameObject campo = Find("InputField (1)");
        Assert.Equal("Ana", campo.GetComponent<TMP_InputField>().text);
        // After a restored name fills the field, child 3 of the field is hidden; in the
        // multiplayer layout the child checked is index 2.
        Assert.False(campo.transform.GetChild(3).gameObject.activeInHierarchy);
    }

    [Fact]
    public void MultiplayerNamesAreFilledErasedAndDisabled()
    {
        PlayerPrefs.SetString("Nome Player1", "Beto");
        ToMenu();
        Press("Botao Competition Multi");
        Assert.Equal("Beto", Setup.players[1].nomePlayer);
        Assert.Equal("Beto", Find("InputField (2)").GetComponent<TMP_InputField>().text);
        Assert.False(Find("InputField (2)").transform.GetChild(2).gameObject.activeInHierarchy);
        Scenes.Type("InputField (1)", "Ana");
        Scenes.Type("InputField (3)", "Caro");
        Press("Borrar (3)");
        // The default "x" would come back if the key were missing, so the empty result shows that
        // Borrar (3) writes an empty name for slot index 2.
        Assert.Equal("", PlayerPrefs.GetString("Nome Player2", "x"));
        Assert.Equal("", Find("InputField (3)").GetComponent<TMP_InputField>().text);
        // Slot 3 gets a name in code and is then disabled, so it must be skipped even though it
        // holds text.
        Setup.players[3].nomePlayer = "Davi";
        Setup.DesativarPlayer(3);

        // The erased and the disabled slots are no players: the turns go Ana, Beto, Ana.
        Press("Opcion Animales", 0);
        Press("Opcion 5 rondas", 0);
        Press("Botao Play Multi", 6);
        gameplayManager gm = Get<gameplayManager>("Game Manager (Competitive Multi)");
        var turnos = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 3; i++)
        {
            // Child text 3 of the game manager is read as the current player's name, and
            // GameplayTests.Next moves on to the next turn.
            turnos.Add(Text(gm.gameObject, 3));
            GameplayTests.Next(gm);
        }
        Assert.Equal(new[] { "Ana", "Beto", "Ana" }, turnos);
    }

    [Theory]
    [InlineData("Free Play", 0)]
    [InlineData("Competition", 1)]
    [InlineData("Survival", 2)]
    [InlineData("Competition Wifi", 3)]
    [InlineData("Competition Multi", 4)]
    [InlineData("Survival Multi", 5)]
    [InlineData("Outro", -1)]
    public void SetGameModeShowsThePanelOfTheMode(string modo, int painel)
    {
        Start();
        // The mode strings on setupInfo ("Free Play") differ from the keys given to Set
        // ("FreePlay"). "Outro" matches no mode, so all six panels stay off.
        Setup.modoDeJogo = modo;
        GameObject[] paineis = new GameObject[6];
        Host.Build(() =>
        {
            var root = new GameObject("Modos");
            for (int i = 0; i < 6; i++) { paineis[i] = new GameObject("Modo " + i); paineis[i].transform.SetParent(root.transform); paineis[i].SetActive(false); }
            root.AddComponent<setGameMode>().Set("FreePlay", paineis[0]).Set("Competitive", paineis[1]).Set("Survival", paineis[2])
                .Set("CompetitiveWifi", paineis[3]).Set("CompetitiveMulti", paineis[4]).Set("SurvivalMulti", paineis[5]);
        });
        // One frame lets the new setGameMode run its start-up before the panels are checked.
        Host.Frames(1);
        // For example, painel 2 expects false, false, true, false, false, false.
        Assert.Equal(Enumerable.Range(0, 6).Select(i => i == painel), paineis.Select(p => p.activeInHierarchy));
    }

    [Fact]
    public void AbrirFecharPopUpOpensThenCloses()
    {
        Start();
        GameObject botao = null;
        Host.Build(() =>
        {
            botao = new GameObject("Botao Ayuda");
            botao.AddComponent<scr_Botao>();
            var popup = new GameObject("Pop Up Ayuda");
            popup.transform.SetParent(botao.transform);
            popup.SetActive(false);
        });
        // Each call flips the child "Pop Up " plus the given name: the first call opens it and the
        // second closes it.
        botao.GetComponent<scr_Botao>().AbrirFecharPopUp("Ayuda");
        Assert.NotNull(Find("Pop Up Ayuda"));
        botao.GetComponent<scr_Botao>().AbrirFecharPopUp("Ayuda");
        Assert.Null(Find("Pop Up Ayuda"));
    }

    [Fact]
    public void HeldGameplayLoadIsReleasedByStartLoadedScene()
    {
        Start();
        // After Start, MainMenu and a held load of Gameplay are both present; pressing Jugar keeps
        // the count at two.
        Assert.Equal(2, SceneManager.sceneCount);
        Press("Botao Jugar");
        Assert.Equal(2, SceneManager.sceneCount);
        Press("Botao Competition");
        Scenes.Press("Botao Play");
        // Releasing the load takes two frames: first the "Cargando" panel shows in the menu, then
        // Gameplay becomes the only scene.
        Host.Frames(1);
        Assert.Equal("Gameplay Menu", Scene);
        Assert.NotNull(Find("Cargando"));
        Host.Frames(1);
        Assert.Equal("Gameplay", Scene);
        Assert.Equal(1, SceneManager.sceneCount);
    }

    [Fact]
    public void ArControlPanelOrANewButtonKeepsTheLoadHeld()
    {
        ToMenu();
        GameObject ar = null;
        Host.Build(() =>
        {
            ar = new GameObject("Painel AR Control");
            var popup = new GameObject("Pop Up AR");
            popup.transform.SetParent(ar.transform);
            popup.SetActive(false);
        });
        // While a "Painel AR Control" exists, StartLoadedScene opens its first child instead of
        // finishing the load.
        Get<scr_Botao>("Paineis").StartLoadedScene();
        Host.Frames(5);
        Assert.True(ar.transform.GetChild(0).gameObject.activeInHierarchy);
        Assert.Equal("Gameplay Menu", Scene);

        Object.Destroy(ar);
        Host.Frames(1);
        Get<scr_Botao>("Paineis").StartLoadedScene();
        // A new scr_Botao created after the call keeps the load held as well: the menu stays and
        // two scenes remain.
        Host.Build(() => new GameObject("Botao Novo").AddComponent<scr_Botao>());
        Host.Frames(5);
        Assert.Equal("Gameplay Menu", Scene);
        Assert.Equal(2, SceneManager.sceneCount);
    }

    [Fact]
    public void PreLoadStartsTheHeldLoadWhenItStarts()
    {
        Start();
        Press("Botao Jugar");
        Press("Botao Competition");
        Press("Botao Play", 6);
        // Once the load has finished, only Gameplay is loaded; a preLoad object starts a new held
        // load in its first frame.
        Assert.Equal(1, SceneManager.sceneCount);
        Host.Build(() => { var go = new GameObject("Pre Carga"); go.AddComponent<scr_Botao>(); go.AddComponent<preLoad>(); });
        Host.Frames(1);
        Assert.Equal(2, SceneManager.sceneCount);
    }

    [Fact]
    public void SplashWaitsFadesAndHides()
    {
        Start();
        GameObject splash = Find("Splash Screen");
        UnityEngine.UI.Image image = splash.GetComponent<UnityEngine.UI.Image>();
        // Frame counts trace the splash: the alpha is still 1 after 56 frames, partly faded at 66,
        // and the splash is hidden by 86.
        Host.Frames(56);
        Assert.Equal(1, image.color.a);
        Host.Frames(10);
        Assert.InRange(image.color.a, 0.1f, 0.9f);
        Host.Frames(20);
        Assert.False(splash.activeInHierarchy);
        Press("Botao Jugar");
        Host.Frames(90);
        GameObject painel = Find("Splash Menu");
        Assert.True(painel.activeInHierarchy);
        // The menu splash stays active but is fully transparent after 90 frames.
        Assert.True(painel.GetComponent<UnityEngine.UI.Image>().color.a <= 0);
    }

    [Fact]
    public void PersistentCanvasesKeepOneCopy()
    {
        Start();
        // A hundred frames let the splash finish before the scene is changed.
        Host.Frames(100);
        Press("Botao Jugar");
        Get<scr_Botao>("Paineis").MudarTela("MainMenu");
        Host.Frames(1);
        Assert.Equal("MainMenu", Scene);
        Host.Frames(2);
        // The splash panel of MainMenu survives once; the new copy destroys itself.
        Assert.Null(Find("Splash Screen"));
        // Only one copy of each of the two splash panels remains as a root; the new Splash Screen
        // is gone.
        Assert.Equal(2, Host.Roots().Count(g => g.name == "Splash Screen" || g.name == "Splash Menu"));
        // Version canvases: the newest copy wins and persists.
        Assert.Single(Host.Roots(), g => g.name == "Versao App");
        Assert.Single(Host.Roots(), g => g.name == "Build Version");
        Assert.Same(versaoAppCanvas.instance.gameObject, Find("Versao App"));
        Assert.Same(buildVersionCanvas.instance.gameObject, Find("Build Version"));
    }

    [Theory]
    [InlineData("Mac OS X 10.14.6", true)]
    [InlineData("Mac OS X 10.15.7", false)]
    [InlineData("Windows 10  (10.0.19045) 64bit", false)]
    public void SystemCheckWarnsOnOldMacs(string sistema, bool aviso)
    {
        Host.OperatingSystem = sistema;
        Start();
        Assert.Equal(aviso, Find("Aviso macOS") != null);
        // The real OS description is restored so that later tests don't see the faked one.
        Host.OperatingSystem = System.Runtime.InteropServices.RuntimeInformation.OSDescription;
    }

    [Fact]
    public void FecharAppQuits()
    {
        Start();
        Press("Botao Salir");
        Assert.True(Host.QuitRequested);
    }
}
