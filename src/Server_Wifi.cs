/*
 * Hosts a match over TCP on port 9632: it listens on this machine's first IPv4 address, shows that
 * address's last octet as the room code and connects the Cliente_Wifi on this object to itself.
 * Connections are accepted in a thread-pool callback, which greets each one with the host's name.
 * On the main thread, Update reads each client's newline-ended commands, drops dead connections
 * and hands complete lines to AoReceberMensagens. Most player actions are relayed by broadcasting
 * a matching command to every client, the sender and the host's own connection included, so both
 * sides apply the same event.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.IO;
using UnityEngine;
using TMPro;

public class Server_Wifi : MonoBehaviour
{
    /// <summary>
    /// The accept callback adds to this list under its lock.
    /// </summary>
    public List<ServerClient> clients;
    /// <summary>
    /// Filled while iterating clients and emptied after that loop, since the list cannot change
    /// while foreach walks it.
    /// </summary>
    private List<ServerClient> disconectList;

    public string ipLocal;

    public string shortServer;

    string[] ipOctanes;

    public TMP_Text codigodaSala;

    private int port = 9632;

    private IPAddress localAddress;
    private TcpListener server;
    public bool serverStarted;

    /// <summary>
    /// Counts &amp;GAMESTARTED messages. At 2 the waiting canvas is released and the count moves to
    /// 3, so the release happens only once.
    /// </summary>
    public int playersJogando;

    public setupInfo setup;

    private Cliente_Wifi clienteServer;

    public static Server_Wifi instance;

    private void Awake()
    {
        
        // A newer server destroys the older one's GameObject and takes the static slot.
        if (instance != null)
        {
            Destroy(instance.gameObject);
            instance = this;
        }

        if (instance == null)
        {
            instance = this;
        }

        DontDestroyOnLoad(gameObject);
        clients = new List<ServerClient>();
        disconectList = new List<ServerClient>();

        setup = GameObject.Find("Setup Info").GetComponent<setupInfo>();
        // The host's own client sits on this same object; StartServer connects it to the listener.
        clienteServer = GetComponent<Cliente_Wifi>();

        StartServer();
        
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if(!serverStarted)
        {
            return;
        }

        // AcceptTcpClient adds to clients from a thread-pool thread, so the list is used under
        // its lock.
        lock (clients)
        {
            foreach(ServerClient c in clients)
            {
                // A dead connection is closed now but removed only after the loop, through
                // disconectList.
                if(!IsConnected(c.tcp))
                {
                    c.tcp.Close();
                    disconectList.Add(c);
                    continue;
                }
                else
                {
                    NetworkStream stream = c.tcp.GetStream();
                    // Bytes are taken only while the stream has unread ones, and a command is
                    // handled at the end of its line, so every command that one read brings is
                    // handled.
                    while(stream.DataAvailable)
                    {
                        //codigo de aqui recebe quando algum client fala algo pro server
                        int b = stream.ReadByte();
                        if(b != '\n')
                        {
                            c.linhaRecebida.Add((byte)b);
                            continue;
                        }
                        string data = System.Text.Encoding.UTF8.GetString(c.linhaRecebida.ToArray()).TrimEnd('\r');
                        c.linhaRecebida.Clear();
                        AoReceberMensagens(c, data);
                    }
                }


            }

            // Checked inside the lock after all reads, so both start messages arriving in this
            // frame are counted first.
            if (playersJogando == 2)
            {
                EnviarMensagemDoServidor("&REMOVERCANVAS", clients);
                playersJogando++;
            }

            //gerencia a mensagem de desconectar
            for(int i = 0; i < disconectList.Count; i++)
            {
                // clients still holds the departed connection here, so its send may fail; that
                // failure is only logged and the others still get the notice.
                EnviarMensagemDoServidor(disconectList[i].clientName + " se desconectou", clients);

                clients.Remove(disconectList[i]);
                // Removing at i and stepping i back empties the list in one pass: with two
                // entries, each is handled at index 0 in turn.
                disconectList.RemoveAt(i);
                i--;
            }
        }
    }

    private void OnEnable()
    {
        setup = GameObject.Find("Setup Info").GetComponent<setupInfo>();

        StartServer();
    }

    private void OnDisable()
    {
        if(serverStarted)
        {
            // The second player's name is cleared before StopListening tells the clients the
            // server is closing.
            setup.players[1].nomePlayer = "";
            StopListening();
        }
    }

    public void StartServer()
    {
        try
        {
            // Sockets accepted before the listener last stopped are closed before they are let go.
            foreach (ServerClient c in clients)
            {
                c.tcp.Close();
            }
            clients.Clear();
            disconectList.Clear();

            setup.is_server = true;
            // GetLocalNameOrIP also stores shortServer, which the room code text uses two lines
            // later.
            localAddress = IPAddress.Parse(GetLocalNameOrIP());

            server = new TcpListener(localAddress, port);

            codigodaSala.text = shortServer;

            server.Start();
            // Listening starts before the host's own client connects below, so that connection is
            // accepted like any other.
            StartListening();

            serverStarted = true;
            Debug.Log("Server iniciado em: " + server.LocalEndpoint);

            clienteServer.ConnectToServer(GetLocalNameOrIP());
        }
        catch (System.Exception ex)
        {
            Debug.Log("Server fail to start erro: " + ex.Message);
        }
    }

    //Recebe o ip do host
    private string GetLocalNameOrIP()
    {
        string localIP = "127.0.0.1";
        try
        {
            IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());

            foreach (IPAddress ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    localIP = ip.ToString();

                    ipLocal = localIP;
                    ipOctanes = ipLocal.Split('.');
                    shortServer = ipOctanes[3];

                    break;
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogException(ex);
        }

        return localIP;
    }

    //Começa a ouvir mensagens dos outros usuarios
    //Controla o comportamento do server
    private void StartListening()
    {
        // Arms one accept. AcceptTcpClient calls this again after each connection, so a single
        // accept is pending at any time.
        server.BeginAcceptTcpClient(AcceptTcpClient, server);
    }

    public void StopListening()
    {
        // Clients are told first, then the host's own connection is closed and the listener
        // stopped. Accepted sockets stay open until the next StartServer.
        EnviarMensagemDoServidor("&CLOSE_SERVER", clients);
        clienteServer.CloseSocket();
        serverStarted = false;
        setup.is_server = false;
        server.Stop();
        Debug.Log("Server fechado [" + server.LocalEndpoint + "]");
    }

    private bool IsConnected(TcpClient c)
    {
        try
        {
            if (c != null && c.Client != null && c.Client.Connected)
            {
                // Poll with a zero timeout returns at once and is true when data is waiting or the
                // peer has closed; a peek that reads 0 bytes marks a close. Any exception counts
                // as disconnected.
                if(c.Client.Poll(0, SelectMode.SelectRead))
                {
                    return !(c.Client.Receive(new byte[1], SocketFlags.Peek) == 0);
                }

                return true;
            }
            else
            {
                return false;
            }
        }
        catch
        {
            return false;
        }
    }

    //Retorno do novo cliente a partir da função StartListening
    private void AcceptTcpClient(System.IAsyncResult ar)
    {
        TcpListener listener = (TcpListener)ar.AsyncState;
        ServerClient novoCliente = new ServerClient(listener.EndAcceptTcpClient(ar));
        lock (clients)
        {
            clients.Add(novoCliente);
        }

        // The next accept is armed before the greeting, so a new connection is not missed while
        // this one is written to.
        StartListening();

        string data = "%IDENTIFICACAO" + "|" + setup.players[0].nomePlayer;

        List<ServerClient> newClient = new List<ServerClient>();
        newClient.Add(novoCliente);

        // Sent through a one-item list so only the new connection receives the greeting, which it
        // answers with &NAME.
        EnviarMensagemDoServidor(data, newClient);
    }

    //Aqui Acontece quando algo é enviado para o server
    private void AoReceberMensagens(ServerClient c, string data)
    {
        // The third field is false from a remote player, whose name then becomes player 2 on the
        // host; the host's own client sends true. Each valid &NAME rebroadcasts the current setup
        // to every client.
        if(data.Contains("&NAME"))
        {
            string[] partesNome = data.Split('|');
            if (partesNome.Length < 3)
            {
                return;
            }

            c.clientName = partesNome[1];

            Debug.Log(c.clientName + " se conectou!");

            if (partesNome[2] == "false")
            {
                setup.players[1].nomePlayer = c.clientName;
            }

            // Labels sit between the values so the receiver finds the values at odd indexes after
            // splitting on '|'.
            EnviarMensagemDoServidor("&SETUP& Categoria Selecionada|" + setup.categoriaSelecionada + "| &CategoriaIndex |" + setup.categoriaIndex + "| &DificuldadeSelecionada |" + setup.dificuldadeSelecionada + "| &RoundsSelecionados |" + setup.roundsSelecionados, clients);
            return;
        }

        if(data.Contains("&INDEX_PROX_PERGUNTA"))
        {
            string[] indexProxPergunta = data.Split('|');
            int index;
            // A missing or non-numeric index drops the request without a broadcast.
            if (indexProxPergunta.Length < 2 || !int.TryParse(indexProxPergunta[1], out index))
            {
                return;
            }
            EnviarMensagemDoServidor("&CHAMAR_PROX_PERGUNTA|" + index, clients);
            Debug.Log("Cliente Chamou Pergunto Com Index");
            return;
        }

        if (data.Contains("&ACERTOU"))
        {
            string[] acerto = data.Split('|');
            if (acerto.Length < 2)
            {
                return;
            }
            EnviarMensagemDoServidor("&REGISTRAR_ACERTO|" + acerto[1], clients);
            return;
        }

        // Bare commands must equal the whole line. Each maps to a broadcast except &GAMESTARTED,
        // which is only counted.
        switch (data)
        {
            case "&GAMESTARTED":
                playersJogando++;
                return;

            case "&DESCONECTAR":
                EnviarMensagemDoServidor("&JOGADOR_DESCONECTOU", clients);
                return;

            case "&ERROU":
                EnviarMensagemDoServidor("&REGISTRAR_ERRO", clients);
                return;

            case "&PASSAR_ROUNDS":
                EnviarMensagemDoServidor("&REGISTRAR_PASSADA_ROUNDS", clients);
                return;

            case "&RESET_GAME":
                EnviarMensagemDoServidor("&REGISTRAR_RESET_GAME", clients);
                return;

            default:
                Debug.Log("Server recebeu do cliente | " + c.clientName + " | a menstagem: " + data);
                // Unknown lines are echoed to everyone as a confirmation, which clients only log.
                EnviarMensagemDoServidor("Server confirmou acao[" + c.clientName + "]: " + data, clients);
                return;
        }
    }

    //Envia informacoes para o server e os clientes
    public void EnviarMensagemDoServidor(string mensagem, List<ServerClient> cl)
    {
        // When the list is clients, this is the same lock Update holds; Update calls this while
        // holding it, and the same thread may take it again.
        lock (cl)
        {
            foreach (ServerClient c in cl)
            {
                try
                {
                    // A new writer per message is flushed but not closed, because closing it would
                    // close the client's network stream. StreamWriter writes UTF-8 by default,
                    // matching how clients decode.
                    StreamWriter writer = new StreamWriter(c.tcp.GetStream());
                    writer.WriteLine(mensagem);
                    writer.Flush();
                }
                catch (System.Exception ex)
                {
                    Debug.Log("Erro: " + ex.Message + " para o player: " + c.clientName);
                }
            }
        }
    }

    public void IniciarPartida()
    {
        setup.is_server = true;
        // Clients load their prepared scene on receiving this.
        EnviarMensagemDoServidor("&STARTGAME&", clients);
    }
}

//classe para facilitar conexao dos clientes
public class ServerClient
{
    public TcpClient tcp;
    // The bytes of a command whose line end has not arrived yet.
    public List<byte> linhaRecebida = new List<byte>();
    public string clientName;

    public ServerClient(TcpClient clientSocket)
    {
        // A client stays named Guest until its &NAME line arrives.
        clientName = "Guest";
        tcp = clientSocket;
    }
}
