/*
 * Drives the game's Wifi competition mode with one device inside the engine and the other played
 * by a test over a real loopback socket, exchanging newline-terminated text messages. Peer reads
 * incoming lines on a background thread into a queue, while the test thread alternates engine
 * frames with short sleeps so both sides make progress. Lobby navigates to the Wifi lobby, and
 * AsJoiner adds a listening socket that the in-engine joiner connects to. The tests cover hosting,
 * joining, malformed messages, replay, disconnect and a wrong room code.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One device runs in the engine; the other is a real socket on 127.0.0.1:9632 speaking the protocol.</summary>
public class WifiTests : World
{
    sealed class Peer : IDisposable
    {
        readonly TcpClient tcp;
        readonly StreamWriter writer;
        readonly BlockingCollection<string> lines = new BlockingCollection<string>();

        public Peer(TcpClient tcp)
        {
            this.tcp = tcp;
            // Disabling Nagle's algorithm stops small messages from being held back and merged
            // with later writes.
            tcp.NoDelay = true;
            writer = new StreamWriter(tcp.GetStream()) { AutoFlush = true };
            var reader = new StreamReader(tcp.GetStream());
            // The reader blocks on ReadLine until the socket closes; the exception raised when
            // Dispose closes it mid-read is swallowed, and IsBackground keeps the thread from
            // holding the process open.
            new Thread(() => { try { string l; while ((l = reader.ReadLine()) != null) lines.Add(l); } catch (Exception) { } }) { IsBackground = true }.Start();
        }

        /// <summary>The lines in one write, so they arrive together, then a few frames.</summary>
        public void Send(params string[] outgoing)
        {
            writer.Write(string.Concat(outgoing.Select(l => l + "\n")));
            // AutoFlush has already pushed the bytes out; six frames with 5 ms sleeps give the
            // engine side time to read and handle them.
            for (int i = 0; i < 6; i++) { Host.Frames(1); Thread.Sleep(5); }
        }

        /// <summary>Runs frames until a line that passes arrives; earlier lines are skipped.</summary>
        public string Expect(Func<string, bool> match)
        {
            // 400 rounds of one frame plus a 5 ms sleep give at least about two seconds of wall
            // time before giving up.
            for (int i = 0; i < 400; i++)
            {
                while (lines.TryTake(out string line)) if (match(line)) return line;
                Host.Frames(1);
                Thread.Sleep(5);
            }
            throw new TimeoutException("no such line");
        }

        public void Dispose() { tcp.Close(); }
    }

    static setupInfo Setup => Get<setupInfo>("Setup Info");

    /// <summary>
    /// The 2 ms sleep lets socket work on other threads advance between frames.
    /// </summary>
    static void Frames(int n) { for (int i = 0; i < n; i++) { Host.Frames(1); Thread.Sleep(2); } }

    static void Lobby(string nome)
    {
        Start();
        Press("Botao Jugar");
        Press("Botao Competition Wifi");
        Scenes.Type("InputField (1)", nome);
    }

    static gameplayManager Manager => Get<gameplayManager>("Game Manager (Competitive Wifi)");

    /// <summary>This side joins with room code 1; the host is a real socket on 127.0.0.1:9632, handed to the test.</summary>
    static void AsJoiner(string nome, Action<Peer> test)
    {
        Lobby(nome);
        // The listener starts before the connect press, so the joiner's connection attempt waits
        // in its backlog until AcceptTcpClient picks it up.
        var server = new TcpListener(IPAddress.Loopback, 9632);
        server.Start();
        try
        {
            Scenes.Type("InsiraCodigo (Input)", "1");
            Press("Botao_ConectarComServer", 0);
            // Disposing the peer closes the socket after the test body, and the finally block
            // frees port 9632 for the next test.
            using (var host = new Peer(server.AcceptTcpClient())) test(host);
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void ListenerStartedInAwakeIsStoppedWhenTheObjectDeactivates()
    {
        Lobby("Ana");
        Assert.False(Setup.is_server);
        // Start throws if port 9632 is still bound, so starting and stopping a probe proves the
        // lobby released it.
        var probe = new TcpListener(IPAddress.Loopback, 9632);
        probe.Start();
        probe.Stop();
    }

    [Fact]
    public void HostPlaysAgainstAJoiner()
    {
        Lobby("Ana");
        Press("Opcion Frutas", 0);
        Press("Opcion 2 rondas", 0);
        Press("Botao Crear Sala");
        Assert.Equal("1", Get<TMPro.TMP_Text>("Codigo Sala").text);
        using (var beto = new Peer(new TcpClient("127.0.0.1", 9632)))
        {
            // The host's first message is its own name after %IDENTIFICACAO.
            Assert.Equal("%IDENTIFICACAO|Ana", beto.Expect(l => l.StartsWith("%")));
            beto.Send("&NAME|Beto|false");
            // Fields are separated by pipes: category Frutas at index 2, difficulty 1, two rounds,
            // as picked above.
            Assert.Equal("&SETUP& Categoria Selecionada|Frutas| &CategoriaIndex |2| &DificuldadeSelecionada |1| &RoundsSelecionados |2",
                beto.Expect(l => l.StartsWith("&SETUP&")));
            Frames(3);
            Assert.Equal("Beto", Setup.players[1].nomePlayer);
            Assert.Equal("Beto", Text(Find("Jugador Conectado (Sala)"), 0));
            Assert.True(Get<Button>("Botao_PlayGame").interactable);

            // Malformed messages are ignored: no broadcast answers them.
            beto.Send("&NAME|sem-papel");

            // The three messages go out in one write; the ping is the only one expected to draw a
            // reply, so the first non-SETUP line has to be its confirmation.
            beto.Send("&INDEX_PROX_PERGUNTA|abc", "&ACERTOU", "&PING");
            Assert.Equal("Server confirmou acao[Beto]: &PING", beto.Expect(l => !l.StartsWith("&SETUP&")));
            Press("Botao_PlayGame", 0);
            beto.Expect(l => l == "&STARTGAME&");
            Frames(5);
            Assert.Equal("Gameplay", Scene);
            // Once the joiner reports it has started, the host answers by removing the waiting
            // canvas.
            beto.Send("&GAMESTARTED");
            beto.Expect(l => l == "&REMOVERCANVAS");
            Frames(3);
            Assert.NotNull(Find("Canvas Esperando Jogador"));
            // The waiting canvas lasts about three seconds; 3.2 s is enough for it to be gone.
            Host.Seconds(3.2f);
            Assert.Null(Find("Canvas Esperando Jogador"));
            Assert.False(Manager.respondido);

            // The joiner picks the question; both sides ask the same one.
            string esperada = Manager.filaPerguntas[1].pergunta;
            beto.Send("&INDEX_PROX_PERGUNTA|1");
            beto.Expect(l => l == "&CHAMAR_PROX_PERGUNTA|1");
            Frames(3);
            Assert.Equal(esperada, Manager.perguntaAtual.pergunta);
            Assert.True(Find("Targets").activeInHierarchy);

            // Showing the first answer's target counts as a right answer, which the host sends to
            // the joiner as REGISTRAR_ACERTO.
            Scenes.Show(Manager.perguntaAtual.respostas[0], true);
            Assert.StartsWith("&REGISTRAR_ACERTO|", beto.Expect(l => l.StartsWith("&REGISTRAR")));
            Frames(3);
            Assert.Equal(1, Manager.playersAtivos[0].pontuacaoPlayer);
            Frames(125);
            Assert.Equal(1, Manager.playersAtivos[0].respostas[0]);
            Assert.False(Get<Button>("Botao_Proxima_Perrgunta(Big)").interactable);

            beto.Send("&PASSAR_ROUNDS");
            beto.Expect(l => l == "&REGISTRAR_PASSADA_ROUNDS");
            Frames(3);
            // Passing the round hands the turn to player 1, the joiner, so the host's Targets are
            // removed.
            Assert.Equal(1, Manager.playerAtual);
            Assert.Null(Find("Targets"));
            beto.Send("&INDEX_PROX_PERGUNTA|0");
            beto.Expect(l => l == "&CHAMAR_PROX_PERGUNTA|0");
            beto.Send("&ERROU");
            beto.Expect(l => l == "&REGISTRAR_ERRO");
            Frames(130);
            Assert.Equal(2, Manager.playersAtivos[1].respostas[0]);
            Assert.True(Manager.respondido);

            beto.Send("&RESET_GAME");
            beto.Expect(l => l == "&REGISTRAR_RESET_GAME");
            Frames(8);
            Assert.Equal("Gameplay", Scene);
            // After a reset every player's score and recorded answers add up to zero.
            Assert.All(Setup.players, p => Assert.Equal(0, p.pontuacaoPlayer + p.respostas.Sum()));
            // The count starts again: this side's own &GAMESTARTED is in, the joiner's is awaited.
            Assert.Equal(1, Get<Server_Wifi>("Server (Wifi)").playersJogando);
            Assert.Equal(0, Manager.roundAtual);
            Assert.NotNull(Find("Canvas Esperando Jogador"));

            beto.Send("&DESCONECTAR");
            beto.Expect(l => l == "&JOGADOR_DESCONECTOU");
            Frames(3);
            Assert.NotNull(Find("Pop Up Jugador Desconectado"));
            // The host's socket state is read here from the component on "Server (Wifi)".
            Assert.False(Get<Cliente_Wifi>("Server (Wifi)").socketReady);
        }
    }

    [Fact]
    public void JoinerFollowsTheHost()
    {
        AsJoiner("Beto", ana =>
        {
            // Child 2 of the connect button is the failure marker shown in the wrong-code test; it
            // stays off on a successful connect.
            Assert.False(Find("Botao_ConectarComServer").transform.GetChild(2).gameObject.activeInHierarchy);
            ana.Send("%IDENTIFICACAO");
            ana.Send("%IDENTIFICACAO|Ana");
            // The bare %IDENTIFICACAO without a name draws no reply, so the first line received
            // answers the second one.
            Assert.Equal("&NAME|Beto|false", ana.Expect(l => true));
            Assert.Equal("Ana", Setup.players[0].nomePlayer);
            Assert.Equal("Beto", Setup.players[1].nomePlayer);
            // A SETUP whose index is not a number is expected to be ignored without breaking the
            // link; the well-formed one that follows sets all four values.
            ana.Send("&SETUP& Categoria Selecionada|Frutas| &CategoriaIndex |x| &DificuldadeSelecionada |3| &RoundsSelecionados |5");
            ana.Send("&SETUP& Categoria Selecionada|Frutas| &CategoriaIndex |2| &DificuldadeSelecionada |3| &RoundsSelecionados |5");
            Frames(4);
            Assert.Equal("Competition Wifi", Setup.modoDeJogo);
            Assert.Equal("Frutas", Setup.categoriaSelecionada);
            Assert.Equal(2, Setup.categoriaIndex);
            Assert.Equal(3, Setup.dificuldadeSelecionada);
            Assert.Equal(5, Setup.roundsSelecionados);
            Assert.Equal("Ana", Text(Find("Jugador Conectado (Anfitrion)"), 0));
            Assert.False(Get<Button>("Botao_ConectarComServer").interactable);
            Assert.True(Find("Botao_ConectarComServer").transform.GetChild(1).gameObject.activeInHierarchy);

            ana.Send("&STARTGAME&");
            // The joiner answers STARTGAME with GAMESTARTED and loads Gameplay; the host plays
            // first, so this side has no Targets.
            Assert.Equal("&GAMESTARTED", ana.Expect(l => true));
            Assert.Equal("Gameplay", Scene);
            Assert.Null(Find("Targets"));
            ana.Send("&REMOVERCANVAS");
            // After the canvas is removed, the joiner is the one that picks the next question
            // index and sends it to the host.
            string pedido = ana.Expect(l => l.StartsWith("&INDEX_PROX_PERGUNTA|"));
            int index = int.Parse(pedido.Split('|')[1]);
            string esperada = Manager.filaPerguntas[index].pergunta;
            ana.Send("&CHAMAR_PROX_PERGUNTA|" + index);
            Frames(3);
            Assert.Equal(esperada, Manager.perguntaAtual.pergunta);
            Assert.Null(Find("Targets"));
            // A right answer from the host followed by a pass gives the host 1 point and turns
            // Targets on for the joiner.
            ana.Send("&REGISTRAR_ACERTO|", "&REGISTRAR_PASSADA_ROUNDS");
            Frames(4);
            Assert.Equal(1, Manager.playersAtivos[0].pontuacaoPlayer);
            Assert.Equal(1, Manager.playerAtual);
            Assert.True(Find("Targets").activeInHierarchy);

            // On this side's own turn, right or wrong, its next-question button stays off.
            ana.Send("&REGISTRAR_ACERTO|");
            Button proxima = Get<Button>("Botao_Proxima_Perrgunta(Big)");
            Assert.False(proxima.interactable);
            Frames(125);
            ana.Send("&REGISTRAR_PASSADA_ROUNDS");
            ana.Send("&REGISTRAR_ERRO");
            Frames(125);
            // After the host's own answer and the 125-frame wait the button turns on, and when the
            // turn passes back to this side it goes off again without any wait.
            Assert.True(proxima.interactable);
            ana.Send("&REGISTRAR_PASSADA_ROUNDS");
            ana.Send("&REGISTRAR_ERRO");
            Assert.False(proxima.interactable);

            ana.Send("&CLOSE_SERVER");
            Frames(3);
            // When the host closes, this side moves into slot 0 and slot 1 is cleared.
            Assert.Equal("Beto", Setup.players[0].nomePlayer);
            Assert.Equal("", Setup.players[1].nomePlayer);
            Assert.False(Get<Cliente_Wifi>("Cliente (Wifi)").socketReady);
        });
    }

    [Fact]
    public void JoinerReplayKeepsBothPlayersHostFirst()
    {
        AsJoiner("Beto", ana =>
        {
            ana.Send("%IDENTIFICACAO|Ana");
            ana.Send("&SETUP& Categoria Selecionada|Frutas| &CategoriaIndex |2| &DificuldadeSelecionada |1| &RoundsSelecionados |1");
            ana.Send("&STARTGAME&");
            ana.Expect(l => l == "&GAMESTARTED");
            // With one round, each side taking a right answer and passing ends the game.
            for (int turno = 0; turno < 2; turno++)
            {
                ana.Send("&REGISTRAR_ACERTO|");
                ana.Send("&REGISTRAR_PASSADA_ROUNDS");
            }
            Press("Botao Ver Resultados");
            Assert.Equal("Pos Gameplay", Scene);

            ana.Send("&REGISTRAR_RESET_GAME");
            // A reset from the host sends this side back into Gameplay, where it announces its
            // start again; the host stays first in the player list.
            ana.Expect(l => l == "&GAMESTARTED");
            Assert.Equal("Gameplay", Scene);
            Assert.Equal(new[] { "Ana", "Beto" }, Manager.playersAtivos.Select(p => p.nomePlayer));
        });
    }

    [Fact]
    public void AWrongRoomCodeShowsTheConnectFailure()
    {
        Lobby("Beto");
        // No listener waits for room code 7, so the connect attempt fails and shows the failure
        // marker.
        Scenes.Type("InsiraCodigo (Input)", "7");
        Press("Botao_ConectarComServer");
        Assert.True(Find("Botao_ConectarComServer").transform.GetChild(2).gameObject.activeInHierarchy);
        Assert.False(Get<Cliente_Wifi>("Cliente (Wifi)").socketReady);
    }
}
