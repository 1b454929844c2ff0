/*
 * Tests the results stage after a match. PlayToResults plays a real two-round match and reaches
 * "Pos Gameplay". Results skips play: it builds the postGameInfo that Gameplay would leave and
 * loads the scene directly. Board seeds high-score rows in PlayerPrefs under keys
 * "HS_category_difficulty_row_field", which the results screen reads, ranks and writes back. The
 * later tests cover the buttons that leave the results: change mode, replay, destroy the setup,
 * and return to the menu as a Wifi client or server.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ResultsTests : World
{
    static setupInfo Setup => Get<setupInfo>("Setup Info");

    /// <summary>Plays a match of two rounds to the results: the first card right, the second wrong.</summary>
    static gameplayManager PlayToResults(string modo, params string[] nomes)
    {
        Start();
        Press("Botao Jugar");
        Press("Botao " + modo);
        // The fields are numbered from 1, so name i goes into "InputField (i+1)".
        for (int i = 0; i < nomes.Length; i++) Scenes.Type("InputField (" + (i + 1) + ")", nomes[i]);
        Press("Opcion Animales", 0);
        Press("Opcion 2 rondas", 0);
        Press(modo.EndsWith("Multi") ? "Botao Play Multi" : "Botao Play", 6);
        Transform modos = Find("Modos").transform;
        // Exactly one child of "Modos" must be active; Single throws if none or several are.
        var gm = Enumerable.Range(0, modos.childCount).Select(i => modos.GetChild(i)).Single(t => t.gameObject.activeInHierarchy).GetComponent<gameplayManager>();
        // Even turns show the right answer's card and odd turns show "Silla", which counts as
        // wrong. A card is shown and then hidden, and 130 frames let the answer resolve. With two
        // players the turns alternate, so Ana always answers right and Beto always wrong.
        for (int turn = 0; !gm.canvasEndGame.activeInHierarchy; turn++)
        {
            string carta = turn % 2 == 0 ? gm.perguntaAtual.respostas[0] : "Silla";
            Scenes.Show(carta, true);
            Scenes.Show(carta, false);
            Host.Frames(130);
            if (!gm.canvasEndGame.activeInHierarchy) Press("Botao_Proxima_Perrgunta(Big)");
        }
        Press("Botao Ver Resultados");
        Assert.Equal("Pos Gameplay", Scene);
        return gm;
    }

    /// <summary>
    /// Row reads text child number "child" from the row named by its place, such as "1 lugar".
    /// </summary>
    static string Row(int lugar, int child) { return Text(Find(lugar + " lugar"), child); }

    /// <summary>Post-game results as Gameplay leaves them, then the results scene.</summary>
    static void Results(string modo, string categoria, int dificuldade, params (string nome, int pontos, float tempo)[] jogadores)
    {
        Host.Build(() =>
        {
            var post = new GameObject("Post Game Info").AddComponent<postGameInfo>();
            // Each player is given 10 rounds and 20 answer slots, as a finished match would have.
            post.Set("modoDeJogo", modo).Set("categoria", categoria).Set("dificuldade", dificuldade).Set("numeroRoundsTotal", 10)
                .Set("playersResutados", jogadores.Select(j => new playersInfo { nomePlayer = j.nome, pontuacaoPlayer = j.pontos, numeroRounds = 10, tempoPlayer = j.tempo, respostas = new int[20] }).ToList());
        });
        Host.LoadNow("Pos Gameplay");
        // Two frames let the results scene start and fill its rows.
        Host.Frames(2);
    }

    /// <summary>
    /// For example, Board(1, 0, ...) writes row 0 to "HS_1_0_0_Nome". Competition with "Animales"
    /// at difficulty 1 reads this board, so the stored difficulty index is one less than the
    /// difficulty passed to Results.
    /// </summary>
    static void Board(int c, int d, params (string nome, int pontos, float tempo)[] linhas)
    {
        for (int i = 0; i < linhas.Length; i++)
        {
            PlayerPrefs.SetString("HS_" + c + "_" + d + "_" + i + "_Nome", linhas[i].nome);
            PlayerPrefs.SetInt("HS_" + c + "_" + d + "_" + i + "_Score", linhas[i].pontos);
            PlayerPrefs.SetInt("HS_" + c + "_" + d + "_" + i + "_NumeroRounds", 10);
            PlayerPrefs.SetFloat("HS_" + c + "_" + d + "_" + i + "_Tempo", linhas[i].tempo);
        }
    }

    static IEnumerable<string> Names() { return Enumerable.Range(1, 5).Select(i => Row(i, 0)); }

    [Fact]
    public void CompetitionResultsShowTheSinglePanelAndTheBoard()
    {
        PlayToResults("Competition", "Ana");
        Assert.NotNull(Find("Resultado Individual"));
        Assert.Null(Find("Resultado Multijugador"));
        Assert.Equal("Ana", Text(Find("Resultado Individual"), 0));
        // The score is shown as points over rounds: one right card out of two rounds.
        Assert.Equal("1/2", Text(Find("Resultado Individual"), 1));
        Assert.Equal("Ana", Row(1, 0));
        Assert.Equal("1/2", Row(1, 1));
        Assert.Equal("Animales", Get<TMPro.TMP_Text>("Categoria").text);
        Assert.Equal("Básico", Get<TMPro.TMP_Text>("Dificultad").text);
    }

    [Fact]
    public void MultiResultsShowEachPlayersIcons()
    {
        PlayToResults("Competition Multi", "Ana", "Beto");
        Assert.Null(Find("Resultado Individual"));
        GameObject placar = Find("Placar Final");
        Assert.True(placar.transform.GetChild(0).gameObject.activeInHierarchy);
        GameObject ana = placar.transform.GetChild(1).gameObject, beto = placar.transform.GetChild(2).gameObject;
        Assert.Equal("Ana", Text(ana, 20));
        Assert.Equal("Beto", Text(beto, 20));
        // The null-conditional returns null when a slot has no sprite, so the third icon can be
        // checked to be empty.
        Assert.Equal(new[] { "Icono Acerto", "Icono Acerto" }, new[] { 0, 1 }.Select(r => ana.transform.GetChild(r).GetComponent<Image>().sprite?.name));
        Assert.Equal(new[] { "Icono Error", "Icono Error" }, new[] { 0, 1 }.Select(r => beto.transform.GetChild(r).GetComponent<Image>().sprite?.name));
        Assert.Null(ana.transform.GetChild(2).GetComponent<Image>().sprite);
        // Only two players played, so the third player row stays hidden.
        Assert.False(placar.transform.GetChild(3).gameObject.activeInHierarchy);
    }

    [Theory]
    [InlineData("Competition", 45.6f, 7, "46s", "7/10")]
    [InlineData("Competition", 125f, 7, "2:05", "7/10")]
    [InlineData("Survival", 60f, 3, "60s", "3/100")]
    [InlineData("Survival Multi", 61f, 3, "1:01", "3/100")]
    public void PopularScoreFormats(string modo, float tempo, int pontos, string texto, string placar)
    {
        Results(modo, "Animales", 1, ("Ana", pontos, tempo));
        Assert.Equal(texto, Text(Find("Resultado Individual"), 2));
        Assert.Equal(placar, Text(Find("Resultado Individual"), 1));
    }

    [Fact]
    public void ResultsArePlacedByPointsThenByLowerTime()
    {
        Board(1, 0, ("A", 9, 10), ("B", 8, 10), ("C", 6, 10), ("D", 5, 10), ("E", 3, 10));
        Results("Competition", "Animales", 1, ("Novo", 7, 20));
        // Novo with 7 points goes between B (8) and C (6), and E drops off the five rows.
        Assert.Equal(new[] { "A", "B", "Novo", "C", "D" }, Names());
        Host.Reset(prefs);
        Board(1, 0, ("A", 9, 10), ("B", 8, 10), ("C", 6, 10), ("D", 5, 10), ("E", 3, 10));
        Results("Competition", "Animales", 1, ("Rapido", 8, 5), ("Lento", 8, 50));
        // With 8 points each, Rapido (5 s) beats B (10 s), and B beats Lento (50 s).
        Assert.Equal(new[] { "A", "Rapido", "B", "Lento", "C" }, Names());
        Assert.Equal("5s", Row(2, 2));
    }

    [Fact]
    public void ATieBeatsAnEmptySlot()
    {
        // A zero-point result still takes the first row of an empty board; Frutas at difficulty 2
        // is saved as "HS_2_1".
        Results("Competition", "Frutas", 2, ("Zero", 0, 30));
        Assert.Equal("Zero", Row(1, 0));
        Assert.Equal("Intermedio", Get<TMPro.TMP_Text>("Dificultad").text);
        Assert.Equal("Zero", PlayerPrefs.GetString("HS_2_1_0_Nome"));
    }

    [Fact]
    public void SurvivalResultsGoToTheProgressiveBoard()
    {
        Results("Survival", "Deportes", 2, ("Ana", 4, 80));
        // Survival results go to board "HS_10_3" whatever category is given, and are shown as
        // "Progresivo".
        Assert.Equal("Ana", PlayerPrefs.GetString("HS_10_3_0_Nome"));
        Assert.Equal("Progresivo", Get<TMPro.TMP_Text>("Dificultad").text);
        Assert.Equal("4", Row(1, 1));
        Assert.Equal("1:20", Row(1, 2));
    }

    [Fact]
    public void ClearRankClearsOnlyTheBoardShownAndBoardsAreKept()
    {
        Board(1, 1, ("Outro", 5, 10));
        Results("Competition", "Animales", 1, ("Ana", 4, 10));
        // Only the board on display, "HS_1_0", is cleared; the Animales board at difficulty 2
        // still holds Outro.
        Press("Botao Borrar Ranking");
        Assert.Equal("", Row(1, 0));
        Assert.Equal("", PlayerPrefs.GetString("HS_1_0_0_Nome", ""));
        Press("Ranking Dificultad 2");
        Assert.Equal("Outro", Row(1, 0));
        Assert.Equal("Intermedio", Get<TMPro.TMP_Text>("Dificultad").text);
        Press("Ranking Frutas");
        Assert.Equal("", Row(1, 0));
        Assert.Equal("Frutas", Get<TMPro.TMP_Text>("Categoria").text);
        Host.Reset(prefs);
        Results("Competition", "Animales", 2, ("Beto", 1, 10));
        // After a restart, Beto (1 point) is ranked below the kept Outro (5 points) and the other
        // rows stay empty.
        Assert.Equal(new[] { "Outro", "Beto", "", "", "" }, Names());
    }

    [Fact]
    public void PostGameInfoKeepsTheNewestCopy()
    {
        postGameInfo velho = null, novo = null;
        Host.Build(() => velho = new GameObject("Post Game Info").AddComponent<postGameInfo>());
        Host.Build(() => novo = new GameObject("Post Game Info").AddComponent<postGameInfo>());
        // After one frame, the older postGameInfo is destroyed and the newer copy is the instance
        // that survives the load of MainMenu.
        Host.Frames(1);
        Assert.True(velho == null);
        Assert.Same(novo, postGameInfo.instance);
        Host.LoadNow("MainMenu");
        Assert.True(novo != null);
    }

    [Fact]
    public void ChangeGameModeReopensTheModePanel()
    {
        PlayToResults("Competition", "Ana");
        Press("Botao Cambiar Modo");
        Assert.Equal("Gameplay Menu", Scene);
        Assert.NotNull(Find("Painel Un Jugador"));
        Assert.Null(Find("Painel Modos"));
        // Leaving for the mode panel removes Post Game Info but keeps the chosen mode on
        // setupInfo.
        Assert.Null(Find("Post Game Info"));
        Assert.Equal("Competition", Setup.modoDeJogo);

        Host.Reset(prefs);
        PlayToResults("Survival Multi", "Ana", "Beto");
        Press("Botao Cambiar Modo");
        Assert.NotNull(Find("Painel Multijugador"));
    }

    [Fact]
    public void ReplayZeroesTheScoresAndStartsGameplay()
    {
        PlayToResults("Competition", "Ana");
        Assert.Equal(1, SceneManager.sceneCount);
        Press("Botao Jugar de Nuevo", 4);
        Assert.Equal("Gameplay", Scene);
        Assert.Equal(0, Setup.players[0].pontuacaoPlayer);
        Assert.Equal(0, Setup.players[0].respostas.Sum());

        Host.Reset(prefs);
        PlayToResults("Competition Multi", "Ana", "Beto");
        // A background load started before the press leaves two scenes; replaying ends with
        // Gameplay as the only scene.
        Get<scr_Botao>("Botones").LoadTelaBG("Gameplay");
        Assert.Equal(2, SceneManager.sceneCount);
        Press("Botao Jugar de Nuevo", 4);
        Assert.Equal("Gameplay", Scene);
        Assert.Equal(1, SceneManager.sceneCount);
        // Each player's score and answers must be back to zero.
        Assert.All(Setup.players, p => Assert.Equal(0, p.respostas.Sum() + p.pontuacaoPlayer));
    }

    [Fact]
    public void ResetGameDestroysTheSetup()
    {
        PlayToResults("Competition", "Ana");
        Get<resetGame>("Botones").DestroySetup();
        Host.Frames(1);
        Assert.Null(Find("Setup Info"));
    }

    [Fact]
    public void WifiClientLeavingResultsGetsItsOwnNameBack()
    {
        PlayToResults("Competition", "Ana");
        Setup.modoDeJogo = "Competition Wifi";
        Setup.players[0].nomePlayer = "Anfitriao";
        Setup.players[1].nomePlayer = "Eu";
        Press("Botao Menu");
        // A Wifi client going back to the menu moves its own name from slot 1 to slot 0 and clears
        // slot 1, while a server leaves slot 1 as it is.
        Assert.Equal("Eu", Setup.players[0].nomePlayer);
        Assert.Equal("", Setup.players[1].nomePlayer);
        Setup.is_server = true;
        Setup.players[1].nomePlayer = "Outro";
        Get<scr_Botao>("Paineis").MudarTela("MainMenu");
        Assert.Equal("Outro", Setup.players[1].nomePlayer);
    }
}
