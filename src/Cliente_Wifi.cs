/*
 * Keeps one TCP connection to Server_Wifi and turns the newline-ended text commands that arrive on
 * it into changes on setupInfo, the game manager and the scene. clienteServidor marks the host's
 * side and gives it its own static slot; the other role is a remote player. A remote client builds
 * the server address from its own first three octets plus the room code typed in. After connecting
 * it answers the server's identification with its name and receives the match setup. During play
 * each side sends its actions through Send and applies the events the server sends back to every
 * client.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class Cliente_Wifi : MonoBehaviour
{
    /// <summary>
    /// When set, this instance fills instanceServer instead of instance, keeps its player names
    /// unchanged on identification and never touches the connect button.
    /// </summary>
    public bool clienteServidor;

    public string ipLocal;
    public string shortServer;
    string[] ipOctanes;

    public bool socketReady;

    private TcpClient socket;
    private NetworkStream stream;
    private StreamWriter writer;
    // The bytes of a line whose end has not arrived yet.
    private List<byte> linhaRecebida = new List<byte>();

    public setupInfo setup;

    private GameObject canvasEsperandoJogador;
    private gameplayManager gameman;
    private ativarPlayersPlacar placar;

    public static Cliente_Wifi instance;
    public static Cliente_Wifi instanceServer;

    private void Awake()
    {
        // Each role keeps one live instance: a newer one destroys the older one's GameObject and
        // takes its slot, so after these four checks the slot points at this object.
        if (clienteServidor && instanceServer != null)
        {
            Destroy(instanceServer.gameObject);
            instanceServer = this;
        }

        if(clienteServidor && instanceServer == null)
        {
            instanceServer = this;
        }

        if (!clienteServidor && instance != null)
        {
            Destroy(instance.gameObject);
            instance = this;
        }

        if (!clienteServidor && instance == null)
        {
            instance = this;
        }

        DontDestroyOnLoad(gameObject);

        setup = GameObject.Find("Setup Info").GetComponent<setupInfo>();
        
        gameObject.SetActive(false);
    }

    private void OnLevelWasLoaded(int level)
    {
        // Scene index 3 is treated as the match scene. In Competition Wifi mode each client
        // announces &GAMESTARTED on loading it, and the server starts the countdown once it has
        // counted two.
        if (level == 3)
        {
            if (setup.modoDeJogo == ("Competition Wifi"))
            {
                Send("&GAMESTARTED");
            }
        }
    }

    private void Update()
    {
        if(socketReady)
        {
            // Bytes are taken only while the stream has unread ones, and a line is handled at its
            // end, so every line that one read brings is handled and a frame never waits for one.
            while(socketReady && stream.DataAvailable)
            {
                int b = stream.ReadByte();
                if(b != '\n')
                {
                    linhaRecebida.Add((byte)b);
                    continue;
                }
                // StreamWriter.WriteLine ends lines with Environment.NewLine, which can be \r\n,
                // so a trailing \r is dropped. Bytes are decoded only once the line is complete,
                // so a multi-byte UTF-8 character split across reads stays whole.
                string data = System.Text.Encoding.UTF8.GetString(linhaRecebida.ToArray()).TrimEnd('\r');
                linhaRecebida.Clear();
                // OnIncomingData can close the socket, as on &CLOSE_SERVER, which is why the loop
                // checks socketReady again before reading.
                OnIncomingData(data);
            }
        }
    }

    //quando app e fechado
    private void OnApplicationQuit()
    {
        // Leaving from the Gameplay scene tells the server, which relays &JOGADOR_DESCONECTOU so
        // the other side shows its disconnect screen.
        if (SceneManager.GetActiveScene().name == "Gameplay")
        {
            SairDaPartida();
        }
    }

    //Fecha socket
    private void OnDisable()
    {
        //Fecha corretamente o lobby

        if (!clienteServidor && socketReady)
        {
            // Undoes the swap made on identification. Example: after joining, slot 0 holds the
            // host's name and slot 1 this player's; afterwards slot 0 holds this player's name and
            // slot 1 is empty.
            setup.players[0].nomePlayer = setup.players[1].nomePlayer;
            setup.players[1].nomePlayer = "";
        }

        CloseSocket();
    }

    private void OnEnable()
    {
        setup = GameObject.Find("Setup Info").GetComponent<setupInfo>();
    }

    public void FindServerIPAndConnect()
    {
        ConnectToServer(GetServerIP());
    }

    //Conecta ao server
    public void ConnectToServer(string serverIP)
    {
        // A second call while connected is ignored, so the open socket and its partly read line
        // are kept.
        if(socketReady)
        {
            Debug.Log("Retornou por Socket Ready");
            return;
        }

        // Must match the port Server_Wifi listens on.
        int port = 9632;

        try
        {
            // The TcpClient constructor connects before returning, so a host that does not answer
            // throws into the catch below and socketReady stays false.
            socket = new TcpClient(serverIP, port);
            stream = socket.GetStream();
            writer = new StreamWriter(stream);
            // Bytes left from an earlier connection are dropped so they cannot prefix the first
            // line of this one.
            linhaRecebida.Clear();

            socketReady = true;

            if (!clienteServidor)
            {
                // Child 2 of the connect button is hidden on success and shown on failure. The
                // host-side client skips this.
                GameObject.Find("Botao_ConectarComServer").transform.GetChild(2).gameObject.SetActive(false);
            }
        }
        catch (System.Exception ex)
        {
            if (!clienteServidor)
            {
                GameObject.Find("Botao_ConectarComServer").transform.GetChild(2).gameObject.SetActive(true);
            }
            Debug.Log("Socket erro: " + ex.Message);
        }
    }

    //Aqui colocamos todos os lados que devem agir de acordo com a data recebida a partir do server ou do client
    private void OnIncomingData(string data)
    {
        //Aqui ele pode receber o setup do jogo

        if (data.Contains("&SETUP&"))
            {
                // Worked split: "&SETUP& Categoria Selecionada|X| &CategoriaIndex |3|
                // &DificuldadeSelecionada |1| &RoundsSelecionados |5" gives eight parts, with the
                // values at indexes 1, 3, 5 and 7 and the labels between them.
                string[] setupInfo = data.Split('|');

                int categoriaIndex;
                int dificuldade;
                int rounds;

                // A line with fewer parts, or with a non-number in any numeric field, is logged
                // and leaves setup untouched.
                if (setupInfo.Length < 8
                    || !int.TryParse(setupInfo[3], out categoriaIndex)
                    || !int.TryParse(setupInfo[5], out dificuldade)
                    || !int.TryParse(setupInfo[7], out rounds))
                {
                    Debug.Log("Setup invalido recebido: " + data);
                    return;
                }

                Debug.Log("Categoria Selecionada: " + setupInfo[1]);
                Debug.Log("Icone da categoria: " + setupInfo[3]);
                Debug.Log("Dificuldade Selecionada: " + setupInfo[5]);
                Debug.Log("Numero de Rounds: " + setupInfo[7]);

                // Receiving the setup also switches this side to Competition Wifi mode, which
                // OnLevelWasLoaded checks before announcing the game start.
                setup.modoDeJogo = "Competition Wifi";
                setup.categoriaSelecionada = setupInfo[1];
                setup.categoriaIndex = categoriaIndex;
                setup.dificuldadeSelecionada = dificuldade;
                setup.roundsSelecionados = rounds;
                return;
            }

            // Commands are tested in this order and each handler returns, so a line goes to the
            // first test that fits. Commands carrying fields after '|' are matched with Contains,
            // while bare ones must equal the whole line.
            if(data.Contains("%IDENTIFICACAO"))
            {
                // The server sends this right after accepting the connection, with the host's name
                // after '|'. A remote client moves its own name to slot 1, stores the host's in
                // slot 0 and replies with false. The host side replies with its slot-0 name and
                // true.
                if (!clienteServidor)
                {
                    string[] nome = data.Split('|');
                    if (nome.Length < 2)
                    {
                        return;
                    }
                    setup.players[1].nomePlayer = setup.players[0].nomePlayer;
                    setup.players[0].nomePlayer = nome[1];
                    Send("&NAME|" + setup.players[1].nomePlayer + "|false");
                }
                else
                {
                    Send("&NAME|" + setup.players[0].nomePlayer + "|true");
                }
                return;
            }

            if (data.Contains("&CHAMAR_PROX_PERGUNTA"))
            {
                // The game manager is looked up on the first gameplay command and cached; the
                // other gameplay handlers repeat the same lookup.
                if(gameman == null)
                {
                    gameman = GameObject.Find("Game Manager (Competitive Wifi)").GetComponent<gameplayManager>();
                }

                string[] indexPergunta = data.Split('|');

                int index;
                if (indexPergunta.Length < 2 || !int.TryParse(indexPergunta[1], out index))
                {
                    return;
                }

                // The server relays this to every client, the requester included, so both sides
                // advance to the same question index.
                gameman.ChamarProximaPerguntaServer(index);

                Debug.Log("Cliente Chamou Pergunto Com Index");
                return;
            }

            if (data.Contains("&REGISTRAR_ACERTO"))
            {
                if (gameman == null)
                {
                    gameman = GameObject.Find("Game Manager (Competitive Wifi)").GetComponent<gameplayManager>();
                }

                string[] nome = data.Split('|');
                if (nome.Length < 2)
                {
                    return;
                }
                gameman.AcertarPergunta(nome[1]);
                return;
            }

            // Sent when the host calls IniciarPartida.
            if (data == "&STARTGAME&")
            {
                setup.gameObject.GetComponent<scr_Botao>().StartLoadedScene();
                Debug.Log("started game");
                return;
            }

            if(data == "&REGISTRAR_ERRO")
            {
                if (gameman == null)
                {
                    gameman = GameObject.Find("Game Manager (Competitive Wifi)").GetComponent<gameplayManager>();
                }

                gameman.ErrarPergunta();
                return;
            }

            if(data == "&REGISTRAR_PASSADA_ROUNDS")
            {
                if (gameman == null)
                {
                    gameman = GameObject.Find("Game Manager (Competitive Wifi)").GetComponent<gameplayManager>();
                }

                // Unlike the game manager, the scoreboard is found again on every call rather than
                // cached.
                placar = GameObject.Find("Placar").GetComponent<ativarPlayersPlacar>();

                gameman.PassarRounds();
                placar.SumirPlacar();
                gameman.notificacoes.GetComponent<expandirSmooth>().Voltar();
                gameman.PararAudios();
                return;
            }

            if(data == "&REMOVERCANVAS")
            {
                canvasEsperandoJogador = GameObject.Find("Canvas Esperando Jogador");

                // The countdown starts only if the waiting canvas exists and is active; otherwise
                // the command is ignored.
                if(canvasEsperandoJogador != null && canvasEsperandoJogador.gameObject.activeInHierarchy)
                {
                    canvasEsperandoJogador.GetComponent<iniciarSincronizado>().StartSync();
                    Debug.Log("Start Ctdwn");
                }
                return;
            }

            if(data == "&REGISTRAR_RESET_GAME")
            {
                setup.ReplayGameWifi();
                return;
            }

            if (data == "&JOGADOR_DESCONECTOU")
            {
                // The screen is shown before the socket closes, and closing ends the read loop in
                // Update.
                TelaPlayerDesconectou();
                CloseSocket();
                return;
            }

            if (data == "&CLOSE_SERVER")
            {
                if (!clienteServidor)
                {
                    // Same name restore as in OnDisable, for a remote client whose host shut down.
                    setup.players[0].nomePlayer = setup.players[1].nomePlayer;
                    setup.players[1].nomePlayer = "";
                }
                CloseSocket();
                Debug.Log("Fechar cliente");
                return;
            }

            // Anything unmatched, such as the server's confirmations and disconnect notices, is
            // only logged.
            Debug.Log(data);
    }

    //Envia data para os outros lados
    public void Send(string data)
    {
        // Sends made before connecting or after closing are dropped silently.
        if(!socketReady)
        {
            return;
        }

        //se esta pronto para enviar menssagens envie esta
        writer.WriteLine(data);
        // Flushing at once pushes each command out as its own line instead of leaving it in the
        // writer's buffer.
        writer.Flush();
    }

    //recebe ip do server a partir do texto inserido
    private string GetServerIP()
    {
        // Falls back to loopback when no IPv4 address is found or the lookup throws.
        string localIP = "127.0.0.1";
        try
        {
            IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());

            foreach(IPAddress ip in host.AddressList)
            {
                if(ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    localIP = ip.ToString();

                    ipLocal = localIP;
                    ipOctanes = ipLocal.Split('.');
                    // The last octet of this machine's address is kept in shortServer. Server_Wifi
                    // stores the same value and shows it as the room code.
                    shortServer = ipOctanes[3];
                    
                    break;
                }
            }
        }
        catch(System.Exception ex)
        {
            Debug.LogException(ex);
        }

        TMP_InputField campoDeTexto = GameObject.Find("InsiraCodigo (Input)").GetComponent<TMP_InputField>();

        if (campoDeTexto != null)
        {
            if (campoDeTexto.text != "")
            {
                ipOctanes = localIP.Split('.');
                localIP = ipOctanes[0] + "." + ipOctanes[1] + "." + ipOctanes[2] + "." + campoDeTexto.text;
            }
        }

        Debug.Log("IP do Server tentando conectar : " + localIP);
        Debug.Log("Client " + setup.players[0].nomePlayer + " Local IP: " + localIP);
        return localIP;
    }

    //logout do client
    public void SairDaPartida()
    {
        // The disconnect notice is written and flushed before the socket closes.
        Send("&DESCONECTAR");
        CloseSocket();
    }

    //fecha socket
    public void CloseSocket()
    {
        if(!socketReady)
        {
            return;
        }

        // Closing the writer also closes the network stream under it. A partly received line stays
        // in linhaRecebida until the next connect clears it.
        writer.Close();
        socket.Close();
        socketReady = false;
    }

    //mostra player desconectou na tela quando o server enviar mensagem

    public void TelaPlayerDesconectou()
    {
        // Outside the Gameplay scene the notice is not shown.
        if(SceneManager.GetActiveScene().name == "Gameplay")
        {
            GameObject.Find("Canvas Player Desconectou").transform.GetChild(0).gameObject.SetActive(true);
        }
    }
}
