/*
 * Plays whole games from the main menu the way a user would, in Free Play, Competition, Survival
 * and their multiplayer forms, and checks gameplayManager, the board, the end screen and
 * postGameInfo. Play fills in the setup screens and returns the manager of the single active mode
 * under Modos. Card answers by passing a card to Scenes.Show, either the expected answer or any
 * card outside it, and Next ends a round with a wrong card and presses the next-question button.
 * Timers are driven with Host.Seconds and Host.Frames, and some tests set roundAtual directly to
 * reach later rounds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests : World
{
    /// <summary>From the main menu: the mode, the names, the choices, then Play, as a user does.</summary>
    static gameplayManager Play(string modo, string categoria, string dificuldade, int rounds, params string[] nomes)
    {
        Start();
        Press("Botao Jugar");
        Press("Botao " + modo);
        // Input fields are numbered from 1, so the first name goes into InputField (1).
        for (int i = 0; i < nomes.Length; i++) Scenes.Type("InputField (" + (i + 1) + ")", nomes[i]);
        Press("Opcion " + categoria, 0);
        Press("Opcion " + dificuldade, 0);
        Press("Opcion " + rounds + " rondas", 0);
        Press("Opcion 30 segundos", 0);
        // The multiplayer modes have their own Play button.
        Press(modo.EndsWith("Multi") ? "Botao Play Multi" : "Botao Play", 6);
        Assert.Equal("Gameplay", Scene);
        Transform modos = Find("Modos").transform;
        // Each mode has a child under Modos and only the chosen one is active; Single fails the
        // test if no child or more than one is active.
        return Enumerable.Range(0, modos.childCount).Select(i => modos.GetChild(i).gameObject).Single(g => g.activeInHierarchy).GetComponent<gameplayManager>();
    }

    static void Card(gameplayManager gm, bool right)
    {
        // A right card is the first accepted answer; a wrong one is the first known card that is
        // not among the answers.
        string carta = right ? gm.perguntaAtual.respostas[0] : Scenes.Cards.Keys.First(c => !gm.perguntaAtual.respostas.Contains(c));
        Scenes.Show(carta, true);
        Scenes.Show(carta, false);
        Host.Frames(1);
    }

    internal static void Next(gameplayManager gm)
    {
        // In Free Play a wrong card answers the round, which makes the next-question button
        // available.
        Card(gm, false);
        Press("Botao_Proxima_Perrgunta(Big)");
    }

    [Fact]
    public void FreePlayAsksAQuestionAndJudgesTheCards()
    {
        gameplayManager gm = Play("Free Play", "Animales", "Básico", 5, "Ana");
        Assert.StartsWith("¿Dónde está: ", Text(gm.gameObject, 0));
        Assert.Contains("play Pregunta " + gm.perguntaAtual.respostas[0] + " 1", Host.Shown);
        Assert.False(gm.proxPerguntaBig.activeInHierarchy);

        Card(gm, false);
        Assert.Equal("play Som Erro", Host.Shown.Last());
        // Child 1 of the notifications is the wrong-answer notice and child 0 the right-answer
        // one.
        Assert.True(gm.notificacoes.transform.GetChild(1).gameObject.activeInHierarchy);
        Assert.True(gm.respondido);
        Assert.True(gm.proxPerguntaBig.activeInHierarchy);
        Assert.Equal(0, gm.playersAtivos[0].pontuacaoPlayer);

        // A card shown after the answer changes nothing.
        Card(gm, true);
        Assert.Equal(0, gm.playersAtivos[0].pontuacaoPlayer);

        Press("Botao_Proxima_Perrgunta(Big)");
        Assert.False(gm.respondido);
        Card(gm, true);
        Assert.Equal(1, gm.playersAtivos[0].pontuacaoPlayer);
        Assert.True(gm.notificacoes.transform.GetChild(0).gameObject.activeInHierarchy);
        Assert.False(gm.notificacoes.transform.GetChild(1).gameObject.activeInHierarchy);
        // Text index 1 under the manager reads the score in Free Play and the round count, such as
        // 1/2, in Competition.
        Assert.Equal("1", Text(gm.gameObject, 1));
    }

    [Fact]
    public void RightCardPlaysItsOwnSoundOrTheGenericOne()
    {
        gameplayManager gm = Play("Free Play", "Animales", "Básico", 5, "Ana");
        while (gm.perguntaAtual.respostas[0] != "Perro") Next(gm);
        Card(gm, true);
        // Question audio entries are skipped so that the last answer sound is read.
        Assert.Equal("play Sonido Perro", Host.Shown.Last(s => !s.StartsWith("play Pregunta")));
        Press("Botao_Proxima_Perrgunta(Big)");
        Card(gm, true);
        Assert.Equal("play Som Acerto", Host.Shown.Last(s => !s.StartsWith("play Pregunta")));
    }

    [Fact]
    public void QueueComesFromTheCategoryAndDifficultyWithoutRepeats()
    {
        gameplayManager gm = Play("Free Play", "Frutas", "Intermedio", 5, "Ana");
        string primeira = gm.perguntaAtual.pergunta;
        Assert.StartsWith("Encuentra la carta: ", primeira);
        // Frutas at Intermedio holds two questions: one is asked and one waits. After both are
        // used, the queue refills without the current question, leaving one again, and its answer
        // is Manzana or Banana.
        Assert.Single(gm.filaPerguntas);
        Next(gm);
        Assert.NotEqual(primeira, gm.perguntaAtual.pergunta);
        Assert.Empty(gm.filaPerguntas);
        Next(gm);
        Assert.Single(gm.filaPerguntas);
        Assert.Contains(gm.perguntaAtual.respostas[0], new[] { "Manzana", "Banana" });
    }

    [Fact]
    public void AllCategoriesJoinEveryPool()
    {
        gameplayManager gm = Play("Free Play", "Todas las Categorías", "Avanzado", 5, "Ana");
        // Together the categories hold 20 cards: one is asked and 19 wait, and together they match
        // every category's cards.
        Assert.Equal(19, gm.filaPerguntas.Count);
        var cartas = gm.filaPerguntas.Select(p => p.respostas[0]).Append(gm.perguntaAtual.respostas[0]);
        Assert.Equal(Scenes.Categorias.SelectMany(c => c.cartas).OrderBy(c => c), cartas.OrderBy(c => c));
        Assert.All(gm.filaPerguntas, p => Assert.StartsWith("Muestra rápido: ", p.pergunta));
        // With every category already in play, the category button's first child stays hidden.
        Assert.False(Find("Botao Categoria").transform.GetChild(0).gameObject.activeInHierarchy);
    }

    [Fact]
    public void ProgressiveSwitchesPoolsAtRoundsFiftyAndSeventyFive()
    {
        gameplayManager gm = Play("Free Play", "Todas las Categorías", "Progresivo", 5, "Ana");
        Assert.StartsWith("¿Dónde está: ", gm.perguntaAtual.pergunta);
        // roundAtual is set directly so the switch is reached without playing fifty rounds.
        gm.roundAtual = 50;
        gm.ChamarProximaPergunta();
        Assert.StartsWith("Encuentra la carta: ", gm.perguntaAtual.pergunta);
        Assert.Equal(19, gm.filaPerguntas.Count);
        Host.Frames(1);
        // After a frame the manager holds 20 audio sources, matching the 20 questions of the new
        // pool.
        Assert.Equal(20, gm.GetComponents<AudioSource>().Length);
        gm.roundAtual = 75;
        gm.ChamarProximaPergunta();
        Assert.StartsWith("Muestra rápido: ", gm.perguntaAtual.pergunta);

        // A pool that runs out between those rounds is refilled from the pool of its round, in
        // both ways of asking a question.
        gm.roundAtual = 60;
        gm.filaPerguntas.Clear();
        gm.ChamarProximaPergunta();
        Assert.StartsWith("Encuentra la carta: ", gm.perguntaAtual.pergunta);
        gm.roundAtual = 80;
        gm.filaPerguntas.Clear();
        gm.ChamarProximaPerguntaServer(0);
        Assert.StartsWith("Muestra rápido: ", gm.perguntaAtual.pergunta);
        Assert.Equal(19, gm.filaPerguntas.Count);
    }

    [Fact]
    public void MudarCategoriaChangesThePoolAndAsksTheNextQuestion()
    {
        gameplayManager gm = Play("Free Play", "Animales", "Básico", 5, "Ana");
        Card(gm, true);
        Get<scr_Botao>("Botao Categoria").MudarCategoria("Deportes");
        Host.Frames(1);
        Assert.Equal("Deportes", gm.categoriaSelecionada);
        Assert.Equal("Deportes", Text(Find("Botao Categoria"), 1));
        Assert.Contains(gm.perguntaAtual.respostas[0], new[] { "Balon", "Raqueta" });
        Assert.False(gm.respondido);
        Assert.False(gm.notificacoes.indo);
    }

    [Fact]
    public void QuestionAudioStopsOnTheNextRound()
    {
        gameplayManager gm = Play("Free Play", "Animales", "Básico", 5, "Ana");
        AudioSource primeira = gm.perguntaAtual.snd_pergunta.source;
        Assert.True(primeira.isPlaying);
        Card(gm, false);
        Press("Botao_Proxima_Perrgunta(Big)");
        Assert.False(primeira.isPlaying);
        Assert.True(gm.perguntaAtual.snd_pergunta.source.isPlaying);
    }

    [Fact]
    public void CompetitionTimesOpenQuestionsAndEndsAfterTheChosenRounds()
    {
        gameplayManager gm = Play("Competition", "Animales", "Básico", 2, "Ana");
        Host.Seconds(1);
        // The range allows for frame steps: one second of play adds between 0.9 and 1.2 to the
        // player's time.
        Assert.InRange(gm.playersAtivos[0].tempoPlayer, 0.9f, 1.2f);
        Card(gm, true);
        float respondida = gm.playersAtivos[0].tempoPlayer;
        Host.Seconds(1);
        // Once the question is answered its timer stops, so another second changes nothing.
        Assert.Equal(respondida, gm.playersAtivos[0].tempoPlayer);
        Assert.Equal("1/2", Text(gm.gameObject, 1));
        Press("Botao_Proxima_Perrgunta(Big)");
        Card(gm, false);
        Press("Botao_Proxima_Perrgunta(Big)");
        // With 2 rounds chosen, the second press of the button ends the game and shows the end
        // screen.
        Assert.True(gm.canvasEndGame.activeInHierarchy);

        postGameInfo post = Get<postGameInfo>("Post Game Info");
        Assert.Equal("Ana", post.playersResutados.Single().nomePlayer);
        Assert.Equal(1, post.playersResutados[0].pontuacaoPlayer);
        // Básico is reported as difficulty 1.
        Assert.Equal(2, post.numeroRoundsTotal);
        Assert.Equal(1, post.dificuldade);
        Assert.Equal("Competition", post.modoDeJogo);
        Assert.Equal("Animales", post.categoria);
        float total = gm.playersAtivos[0].tempoPlayer;
        Host.Seconds(1);
        // After the game ends, the total time no longer grows.
        Assert.Equal(total, gm.playersAtivos[0].tempoPlayer);
    }

    [Fact]
    public void SurvivalEndsOnAWrongCardAddingTheTimeOnce()
    {
        gameplayManager gm = Play("Survival", "Animales", "Básico", 5, "Ana");
        float inicio = gm.ctdwn;
        // The countdown starts at 30, and the frames run before this check may already have taken
        // a little off it.
        Assert.InRange(inicio, 29.5f, 30f);
        Host.Seconds(2);
        Assert.Equal(inicio - 2, gm.ctdwn, 2);
        Card(gm, true);
        // A right card resets the countdown to 30.
        Assert.Equal(30, gm.ctdwn);
        float depoisDoAcerto = gm.playersAtivos[0].tempoPlayer;
        // The time played so far is about the two seconds waited.
        Assert.InRange(depoisDoAcerto, 2f, 2.5f);
        Press("Botao_Proxima_Perrgunta(Big)");
        Host.Seconds(1);
        Card(gm, false);
        Assert.True(gm.canvasEndGame.activeInHierarchy);
        // The wrong card adds the time since the last answer only once: about one more second.
        Assert.InRange(gm.playersAtivos[0].tempoPlayer, depoisDoAcerto + 0.9f, depoisDoAcerto + 1.2f);
        Assert.Equal("Survival", Get<postGameInfo>("Post Game Info").modoDeJogo);
    }

    [Fact]
    public void SurvivalEndsWhenTheTimeRunsOut()
    {
        gameplayManager gm = Play("Survival", "Animales", "Básico", 5, "Ana");
        // 31 seconds run the 30-second countdown out.
        Host.Seconds(31);
        Assert.True(gm.canvasEndGame.activeInHierarchy);
        float tempo = gm.playersAtivos[0].tempoPlayer;
        // The recorded time stops near the countdown's 30 seconds, not at the 31 seconds waited.
        Assert.InRange(tempo, 30f, 30.1f);
        Host.Seconds(1);
        Assert.Equal(tempo, gm.playersAtivos[0].tempoPlayer);
        // postGameInfo receives the very same list of players, not a copy.
        Assert.Same(gm.playersAtivos, Get<postGameInfo>("Post Game Info").playersResutados);
    }

    [Fact]
    public void CompetitionMultiPassesTurnsAndShowsEachAnswerOnTheBoard()
    {
        gameplayManager gm = Play("Competition Multi", "Animales", "Básico", 2, "Ana", "Beto");
        Assert.Equal(2, gm.playersAtivos.Count);
        // Text index 4 shows the number of the player whose turn it is.
        Assert.Equal("1", Text(gm.gameObject, 4));
        Card(gm, true);
        // 121 frames let the board's delayed display finish before it is read.
        Host.Frames(121);
        GameObject placar = Find("Placar");
        // Row 1 of the board is Ana's, and its first child shows the right-answer icon.
        Assert.Equal("Icono Acerto", placar.transform.GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal("Ana", Text(placar.transform.GetChild(1).gameObject, 20));
        // respostas records 1 for a right answer and 2 for a wrong one, one entry per round.
        Assert.Equal(1, gm.playersAtivos[0].respostas[0]);
        Press("Botao_Proxima_Perrgunta(Big)");
        // The turn passes to the second player while the round stays at 0; the round moves to 1
        // only once both players have answered.
        Assert.Equal(1, gm.playerAtual);
        Assert.Equal(0, gm.roundAtual);
        Assert.Equal("2", Text(gm.gameObject, 4));
        Card(gm, false);
        Host.Frames(121);
        Assert.Equal("Icono Error", placar.transform.GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite.name);
        Assert.Equal(2, gm.playersAtivos[1].respostas[0]);
        Press("Botao_Proxima_Perrgunta(Big)");
        Assert.Equal(0, gm.playerAtual);
        Assert.Equal(1, gm.roundAtual);

        // A delay in seconds waits that many frames at the target frame rate.
        ativarPlayersPlacar board = placar.GetComponent<ativarPlayersPlacar>();
        board.SumirPlacar();
        Application.targetFrameRate = 60;
        // At 60 frames per second a one-second delay is 60 frames, so the board is still hidden
        // after 59 and shown after the 60th.
        board.ChamarPlacarComDelay(1);
        Host.Frames(59);
        Assert.False(placar.transform.GetChild(0).gameObject.activeInHierarchy);
        Host.Frames(1);
        Assert.True(placar.transform.GetChild(0).gameObject.activeInHierarchy);
    }

    [Fact]
    public void SurvivalMultiPassesTurnsAndAWrongCardEndsIt()
    {
        gameplayManager gm = Play("Survival Multi", "Animales", "Básico", 5, "Ana", "Beto", "Caio");
        Assert.Equal(3, gm.playersAtivos.Count);
        Card(gm, true);
        Press("Botao_Proxima_Perrgunta(Big)");
        Assert.Equal(1, gm.playerAtual);
        // Text index 3 names the player whose turn it is.
        Assert.Equal("Beto", Text(gm.gameObject, 3));
        Card(gm, false);
        // One wrong card ends Survival Multi, even with other players still to play.
        Assert.True(gm.canvasEndGame.activeInHierarchy);
        Assert.Equal("Survival Multi", Get<postGameInfo>("Post Game Info").modoDeJogo);
    }
}
