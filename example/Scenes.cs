// The host's part that Unity's scene files play: one builder per scene, making the objects, children
// and serialized values that the game's scripts look up, and the button wiring a scene holds.
// Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's object tree the way a scene file would, and registers each builder with Host
/// under its scene name and index. Every builder wires game scripts together through Set, which
/// assigns serialized fields by name and returns the component so calls can chain. While building,
/// it records button handlers in Clicks, end-edit handlers in Edits, reportable panels in Panels
/// and Gameplay card targets in Cards. Program's console verbs act only through these registries,
/// via Press, Type and Show. Fisica is called each frame and feeds trigger entries to the
/// dictionary carousel while that carousel exists.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The same address goes both to the "Sitio" parental gate and to the web view.
    /// </summary>
    public const string Site = "https://www.publisher-es.example/juegayaprende/";

    /// <summary>Each category, in the order of changeIcon's icons, with its two cards.</summary>
    public static readonly (string categoria, string pool, string[] cartas)[] Categorias =
    {
        ("Animales", "Animais", new[] { "Perro", "Gato" }),
        ("Deportes", "Esportes", new[] { "Balon", "Raqueta" }),
        ("Frutas", "Frutas", new[] { "Manzana", "Banana" }),
        ("Útiles Escolares", "ObjetosEscolares", new[] { "Lapiz", "Tijeras" }),
        ("Profesiones", "Profissoes", new[] { "Medico", "Bombero" }),
        ("Muebles y Electrodomésticos", "Mobilia", new[] { "Silla", "Nevera" }),
        ("Instrumentos Musicales", "Instrumentos", new[] { "Guitarra", "Tambor" }),
        ("Lugares de la Ciudad", "Lugares", new[] { "Escuela", "Hospital" }),
        ("Estados de Ánimo", "Humores", new[] { "Feliz", "Triste" }),
        ("Estaciones del Año", "Estacoes", new[] { "Verano", "Invierno" }),
    };

    /// <summary>The options of a category drop-down: all categories (index 10), then each one.</summary>
    static IEnumerable<(string, int)> OpcoesCategoria => new[] { ("Todas las Categorías", 10) }.Concat(Categorias.Select((c, i) => (c.categoria, i)));

    /// <summary>
    /// The index order is shared with Managers and with the setGameMode and CallAnimations fields
    /// in Gameplay. The names are matched literally: "Competition Wifi" and the "Multi" suffix
    /// choose panels and the next-question handler.
    /// </summary>
    public static readonly string[] Modos = { "Free Play", "Competition", "Survival", "Competition Multi", "Survival Multi", "Competition Wifi" };
    /// <summary>
    /// The name of each mode's manager object, in the same order as Modos.
    /// </summary>
    static readonly string[] Managers = { "Game Manager (Free Play)", "Game Manager (Competitive)", "Game Manager (Survival)", "Game Manager (Competitive Multi)", "Game Manager (Survival Multi)", "Game Manager (Competitive Wifi)" };
    /// <summary>
    /// The question-pool suffix for levels 0 to 2; the same index also picks the question wording
    /// in Perguntas.
    /// </summary>
    static readonly string[] Niveis = { "Basico", "Intermediario", "Avancado" };

    /// <summary>The onClick listeners and onEndEdit listeners the scenes wire, by object.</summary>
    public static readonly Dictionary<GameObject, Action> Clicks = new Dictionary<GameObject, Action>();
    /// <summary>
    /// Holds only fields that were built with a non-null end-edit handler.
    /// </summary>
    public static readonly Dictionary<GameObject, Action<string>> Edits = new Dictionary<GameObject, Action<string>>();
    /// <summary>Panels and pop-ups whose state the console reports.</summary>
    public static readonly HashSet<GameObject> Panels = new HashSet<GameObject>();
    /// <summary>The card targets of the Gameplay scene, by card name.</summary>
    public static readonly Dictionary<string, GameObject> Cards = new Dictionary<string, GameObject>();

    public static void Register()
    {
        // All four registries are cleared before the builders are registered again, so a second
        // Register starts from empty registries.
        Clicks.Clear(); Edits.Clear(); Panels.Clear(); Cards.Clear();
        Host.RegisterScene("MainMenu", 0, MainMenu);
        Host.RegisterScene("Gameplay Menu", 2, GameplayMenu);
        Host.RegisterScene("Gameplay", 3, Gameplay);
        Host.RegisterScene("Pos Gameplay", 4, PosGameplay);
    }

    // ---- what a user does ----------------------------------------------------------------

    /// <summary>Presses the button on screen with this name: its wired handler runs, if it is enabled.</summary>
    public static void Press(string name)
    {
        // Only active, non-null buttons match. This lets names reused across panels, such as
        // "Botao Volver", resolve to the one on screen. If two active buttons share a name,
        // whichever one the dictionary enumerates first is pressed.
        GameObject button = Clicks.Keys.FirstOrDefault(g => g != null && g.name == name && g.activeInHierarchy)
            ?? throw new InvalidOperationException("no button " + name + " on screen");
        // Objects without a Button component skip the interactable check.
        if (button.GetComponent<Button>() != null && !button.GetComponent<Button>().interactable)
            throw new InvalidOperationException(name + " is not enabled");
        // The handler runs synchronously; Program runs the frames afterwards.
        Clicks[button]();
    }

    /// <summary>Types into the field on screen with this name and leaves it.</summary>
    public static void Type(string name, string text)
    {
        // GameObject.Find matches only active objects, so "InputField (1)" finds the field in
        // whichever setup panel is showing.
        GameObject field = GameObject.Find(name) ?? throw new InvalidOperationException("no field " + name);
        // The text is set before the handler runs because some handlers ignore their argument and
        // call setters that take none.
        field.GetComponent<TMP_InputField>().text = text;
        // Fields without a handler, such as the room-code input, only keep the text.
        if (Edits.TryGetValue(field, out var edit)) edit(text);
    }

    /// <summary>The camera finds a card (its target is enabled) or loses it.</summary>
    public static void Show(string card, bool visible)
    {
        // An unknown card name throws, and Program prints the message.
        if (!Cards.TryGetValue(card, out GameObject target) || target == null) throw new InvalidOperationException("no card " + card);
        // The visible flag maps directly onto the target's active state.
        target.SetActive(visible);
    }

    // ---- helpers -------------------------------------------------------------------------

    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // The object is parented before SetActive, so activeInHierarchy is correct as soon as it
        // is created.
        if (parent != null) go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static GameObject Panel(string name, Transform parent, bool active)
    {
        GameObject go = Obj(name, parent, active);
        // Panels are printed as bracketed headers by Program.Walk.
        Panels.Add(go);
        return go;
    }

    static TMP_Text Text(string name, Transform parent, string value = "")
    {
        TMP_Text t = Obj(name, parent).AddComponent<TMP_Text>();
        t.text = value;
        return t;
    }

    static GameObject Button(string name, Transform parent, Action onClick, string label = null, bool active = true)
    {
        GameObject go = Obj(name, parent, active);
        go.AddComponent<Button>();
        // The label is child 0 of the button, which is where Program.Walk reads it. Without a
        // label, the text equals the name, so Walk adds no brackets.
        Text("Texto", go.transform, label ?? name);
        // Uses the indexer, so wiring the same object again replaces its handler.
        Clicks[go] = onClick;
        return go;
    }

    static GameObject Input(string name, Transform parent, Action<string> onEndEdit, int marks = 0)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<TMP_InputField>();
        // Creates inactive children named "Marca 0" up to "Marca marks-1"; with marks = 0, none
        // are created.
        for (int i = 0; i < marks; i++) Obj("Marca " + i, go.transform, false);
        if (onEndEdit != null) Edits[go] = onEndEdit;
        return go;
    }

    /// <summary>
    /// Sprites and clips are blank and carry only a name; Walk prints a sprite's name in
    /// parentheses.
    /// </summary>
    static Sprite Sprite(string name) { return new Sprite { name = name }; }
    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    static Sound Som(string name, bool loop = false)
    {
        // Sounds get volume 1 and pitch 1; only those built with loop = true are looping.
        return new Sound { name = name, clip = Clip(name), volume = 1, pitch = 1, loop = loop };
    }

    static AudioManager Audio(string name, params Sound[] sounds)
    {
        return Obj(name).AddComponent<AudioManager>().Set("sounds", sounds);
    }

    static playersInfo[] Jogadores()
    {
        // Four player slots, each with an empty name and 20 answer slots, which matches the
        // largest rounds option and the 20 round icons in Placar.
        return Enumerable.Range(0, 4).Select(i => new playersInfo { nomePlayer = "", respostas = new int[20] }).ToArray();
    }

    // ---- MainMenu ------------------------------------------------------------------------

    static void MainMenu()
    {
        // The splash panel is active from the start and uses a one-second splash time.
        GameObject splash = Panel("Splash Screen", null, true);
        splash.AddComponent<Image>();
        splash.AddComponent<splashScreen>().Set("tempoSplash", 1);
        splash.AddComponent<painelSplashScreen>();

        GameObject setup = Obj("Setup Info");
        // The defaults are all categories (index 10, the same value OpcoesCategoria gives "Todas
        // las Categorías"), difficulty 1, 10 rounds of 60 seconds, and the four empty players.
        setup.AddComponent<setupInfo>().Set("categoriaSelecionada", "Todas las Categorías").Set("categoriaIndex", 10)
            .Set("dificuldadeSelecionada", 1).Set("roundsSelecionados", 10).Set("duracaoRounds", 60).Set("players", Jogadores());
        setup.AddComponent<scr_Botao>();

        GameObject versao = Obj("Versao App");
        versao.AddComponent<versaoAppCanvas>();
        Text("Versao", versao.transform, "Versión 1.0");
        GameObject build = Obj("Build Version");
        build.AddComponent<buildVersionCanvas>();
        Text("Build", build.transform, "build 1");

        GameObject so = Obj("Check SO");
        var check = so.AddComponent<checkSistemaOperacional>();
        // The warning starts hidden; its close button calls the same FecharApp as "Botao Salir".
        GameObject aviso = Panel("Aviso macOS", so.transform, false);
        Text("Mensagem", aviso.transform, "Actualiza tu sistema a macOS 10.15 o superior");
        Button("Botao Cerrar App", aviso.transform, check.FecharApp, "Cerrar");

        GameObject info = Obj("LogIn Info");
        var loginInfo = info.AddComponent<logIn>();
        info.AddComponent<sendEmail>();
        var share = info.AddComponent<shareApp>().Set("imagemEmail", new Texture2D(64, 64));

        GameObject paineis = Obj("Paineis");
        GameObject menu = Panel("Painel Menu Principal", paineis.transform, true);
        GameObject painelLogin = Panel("Painel LogIn", paineis.transform, false);
        // The e-mail and version texts live on the main menu panel; both logIn components receive
        // them below.
        TMP_Text email = Text("Email Usuario", menu.transform);
        TMP_Text versaoApp = Text("Version Juego", menu.transform);

        GameObject parental = Obj("Painel Parental Control");
        GameObject portao = Panel("Pop Up Parental Control", parental.transform, false);
        GameObject portaoLogin = Panel("Pop Up Parental Login", parental.transform, false);
        // The login gate's suffix " Login" names its answers "Respuesta Login (n)", so Press can
        // tell them apart from the plain gate's "Respuesta (n)".
        Portao(portao, "", "");
        Portao(portaoLogin, "Login", " Login");

        var bMenu = menu.AddComponent<scr_Botao>();
        Button("Botao Jugar", menu.transform, () => bMenu.MudarTela("Gameplay Menu"), "Jugar");
        // After CallLogInScreen, the login gate opens only if the login panel has become active.
        Button("Botao LogIn", menu.transform, () => { loginInfo.CallLogInScreen(); if (painelLogin.activeInHierarchy) portaoLogin.SetActive(true); }, "Iniciar sesión");
        // Feedback, sharing and the site each pass their own key ("FeedBack", "Share" or Site) to
        // the parental gate.
        Button("Botao Feedback", menu.transform, () => bMenu.ChamarParentalControl("FeedBack"), "Feedback");
        Button("Botao Compartir", menu.transform, () => bMenu.ChamarParentalControl("Share"), "Compartir");
        Button("Botao Compartir Email", menu.transform, info.GetComponent<sendEmail>().ShareAppEmail, "Compartir por e-mail");
        Button("Botao Compartir SMS", menu.transform, share.ShareSMS, "Compartir por SMS");
        Button("Botao Sitio", menu.transform, () => bMenu.ChamarParentalControl(Site), "Sitio");

        GameObject web = Obj("Web");
        GameObject painelWeb = Panel("Painel WebView", web.transform, false);
        // The frame is created with a RectTransform so that the cast in the next statement holds.
        GameObject frame = new GameObject("Web View Frame", typeof(RectTransform));
        frame.transform.SetParent(painelWeb.transform);
        var webView = web.AddComponent<webViewController>().Set("painelWebView", painelWeb)
            .Set("webView", frame.AddComponent<UniWebView>()).Set("RecTransform", (RectTransform)frame.transform);
        // The panel is shown before StartWebView is called.
        Button("Botao Web", menu.transform, () => { painelWeb.SetActive(true); webView.StartWebView(Site); }, "Web");
        Button("Botao Cerrar Web", painelWeb.transform, webView.StopWebView, "Cerrar");
        Button("Botao Salir", menu.transform, check.FecharApp, "Salir");

        // The handler looks up "Painel LogIn" by name when editing ends, which is after the
        // panel's logIn has been added below, and it needs the panel to be active. The typed
        // string is not passed on.
        Input("InputField (Nome Usuario)", painelLogin.transform, s => GameObject.Find("Painel LogIn").GetComponent<logIn>().SetNomeLogIn());
        Input("InputField (Senha Usuario)", painelLogin.transform, s => GameObject.Find("Painel LogIn").GetComponent<logIn>().SetSenhaLogIn());
        // The panel's own logIn, called box here, handles confirm and logout and is the one the
        // field handlers reach.
        var box = painelLogin.AddComponent<logIn>();
        GameObject confirmar = Button("Botao Confirmar LogIn", painelLogin.transform, box.LogIn, "Entrar");
        GameObject logout = Button("Botao Logout", painelLogin.transform, box.LogOut, "Cerrar sesión");
        Button("Botao Visitante", painelLogin.transform, () => bMenu.MudarTela("Gameplay Menu"), "Jugar como visitante");
        Button("Botao Volver", painelLogin.transform, () => { painelLogin.SetActive(false); menu.SetActive(true); }, "Volver");
        GameObject sucesso = Panel("Pop Up LogIn Exito", painelLogin.transform, false);
        GameObject falha = Panel("Pop Up LogIn Fallo", painelLogin.transform, false);
        falha.AddComponent<Image>();
        // The OK button only hides the fail pop-up.
        Button("Botao Cerrar Fallo", falha.transform, () => falha.SetActive(false), "OK");
        GameObject loading = Panel("Cargando LogIn", painelLogin.transform, false);
        // Both logIn components get the same panels, pop-ups, texts and error sprites, so either
        // one drives the same screen.
        foreach (logIn l in new[] { loginInfo, box })
            l.Set("painelMainMenu", menu).Set("painelLogIn", painelLogin).Set("successLogInPopUp", sucesso)
             .Set("failLogInPopUp", falha).Set("loadingLogin", loading).Set("emailUsuario", email).Set("versaoApp", versaoApp)
             .Set("botaoLogout", logout.GetComponent<Button>())
             .Set("notificacoesErroLogin", new[] { Sprite("Sin producto"), Sprite("Datos incorrectos") });
        // Only the panel's component is flagged boxLogin, which sets it apart from the one on
        // "LogIn Info".
        box.Set("boxLogin", true);
    }

    /// <summary>A parental gate: the question, and four answer buttons that check themselves.</summary>
    static void Portao(GameObject portao, string url, string sufixo)
    {
        var gate = portao.AddComponent<parentalControl>().Set("url", url);
        Text("Pregunta", portao.transform, "¿Cuánto es 7 + 8?");
        string[] respostas = { "15", "12", "17", "13" };
        var botoes = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            GameObject b = Obj("Respuesta" + sufixo + " (" + (i + 1) + ")", portao.transform);
            b.AddComponent<Button>();
            Text("Texto", b.transform);
            var check = b.AddComponent<scr_Botao>();
            // Each answer button calls its own scr_Botao; no answer index is passed in the
            // handler.
            Clicks[b] = check.ChecarParentalControl;
            botoes.Add(b);
        }
        // The list index i follows the button order, and only the answer "15" (index 0) is marked
        // correct.
        gate.Set("respostasParentalControl", respostas.Select((r, i) => new ClasseParentalControl { index = i, resposta = r, correto = r == "15" }).ToList())
            .Set("botoesRespostas", botoes);
    }

    // ---- Gameplay Menu -------------------------------------------------------------------

    static setupInfo Setup() { return GameObject.Find("Setup Info").GetComponent<setupInfo>(); }

    static void GameplayMenu()
    {
        // "Menu" and "Chuva" loop. The four single sounds are named like the dictionary items'
        // audio names.
        Audio("AudioManager (Gameplay Menu)", Som("Menu", true), Som("Chuva", true),
            Som("Perro"), Som("Gato"), Som("Manzana"), Som("Guitarra"));

        GameObject splash = Panel("Splash Menu", null, true);
        splash.AddComponent<Image>();
        // Unlike the main menu splash, this one sets panel to true.
        splash.AddComponent<splashScreen>().Set("tempoSplash", 1).Set("panel", true);
        splash.AddComponent<painelSplashScreen>();

        GameObject loading = Obj("Canvas Loading");
        Panel("Cargando", loading.transform, false);

        GameObject paineis = Obj("Paineis");
        // Only the mode panel starts active; the others open through the mode buttons.
        GameObject modos = Panel("Painel Modos", paineis.transform, true);
        GameObject solo = Panel("Painel Un Jugador", paineis.transform, false);
        GameObject multi = Panel("Painel Multijugador", paineis.transform, false);
        GameObject wifi = Panel("Painel Entrar na Sala Wifi", paineis.transform, false);
        GameObject dicionario = Panel("Painel Diccionario", paineis.transform, false);
        var nav = paineis.AddComponent<scr_Botao>();

        foreach (string modo in Modos)
        {
            // "Competition Wifi" goes to the wifi panel, names ending in "Multi" go to the multi
            // panel, and the rest go to the single-player panel. For example, "Survival Multi"
            // opens the multi panel.
            GameObject alvo = modo == "Competition Wifi" ? wifi : modo.EndsWith("Multi") ? multi : solo;
            Button("Botao " + modo, modos.transform, () =>
            {
                // The mode is stored first. For the single-player and wifi panels, players 1 to 3
                // are then disabled. The panels are switched, and only for the multi panel are all
                // four names filled in after it is shown.
                Setup().SetModoDeJogo(modo);
                if (alvo != multi) for (int i = 1; i < 4; i++) Setup().DesativarPlayer(i);
                modos.SetActive(false);
                alvo.SetActive(true);
                if (alvo == multi) for (int i = 0; i < 4; i++) Setup().PopularNome(i);
            });
        }
        Button("Botao Diccionario", modos.transform, () => { modos.SetActive(false); dicionario.SetActive(true); });

        // Single player: the name, then the choices, then Play.
        Input("InputField (1)", solo.transform, s => Setup().SetNameMultiplayer(0), 5).AddComponent<loadName>().Set("indexInput", 0);
        Opcoes(solo.transform);
        Button("Botao Play", solo.transform, () => nav.StartLoadedScene(), "Jugar");
        Button("Botao Volver", solo.transform, () => { solo.SetActive(false); modos.SetActive(true); });

        // Several players on one device.
        for (int i = 0; i < 4; i++)
        {
            // n is copied because the for variable is shared by all the closures; without the
            // copy, every handler would see 4.
            int n = i;
            // Each name field has five inactive marks and a loadName that knows its player index.
            Input("InputField (" + (i + 1) + ")", multi.transform, s => Setup().SetNameMultiplayer(n), 5).AddComponent<loadName>().Set("indexInput", n);
            Button("Borrar (" + (i + 1) + ")", multi.transform, () => Setup().EraseNameMultiplayer(n), "Borrar");
        }
        Opcoes(multi.transform);
        Button("Botao Play Multi", multi.transform, () => nav.StartLoadedScene(), "Jugar");
        Button("Botao Volver Multi", multi.transform, () => { multi.SetActive(false); modos.SetActive(true); }, "Volver");

        // Competition Wifi: the host's room and the joiner's connection.
        GameObject server = Obj("Server (Wifi)");
        GameObject cliente = Obj("Cliente (Wifi)");
        Input("InputField (1)", wifi.transform, s => Setup().SetNameMultiplayer(0), 5).AddComponent<loadName>().Set("indexInput", 0);
        Opcoes(wifi.transform);
        TMP_Text codigo = Text("Codigo Sala", wifi.transform);
        Button("Botao Crear Sala", wifi.transform, () => server.SetActive(true), "Crear sala");
        GameObject play = Button("Botao_PlayGame", wifi.transform, () => server.GetComponent<Server_Wifi>().IniciarPartida(), "Jugar");
        // Starts non-interactable, so Press refuses it until something enables it.
        play.GetComponent<Button>().interactable = false;
        // The room-code field has no handler; Type only sets its text.
        Input("InsiraCodigo (Input)", wifi.transform, null);
        GameObject conectar = Button("Botao_ConectarComServer", wifi.transform,
            () => { cliente.SetActive(true); cliente.GetComponent<Cliente_Wifi>().FindServerIPAndConnect(); }, "Conectar");
        // These markers start inactive; once active, Walk lists them in braces after the connect
        // button.
        Obj("Conectado", conectar.transform, false);
        Obj("Fallo de Conexion", conectar.transform, false);
        Sprite[] vazio = { Sprite("Sala vacia"), Sprite("Jugador conectado") };
        GameObject convidado = Obj("Jugador Conectado (Sala)", wifi.transform);
        convidado.AddComponent<Image>();
        Text("Nombre", convidado.transform);
        GameObject anfitriao = Obj("Jugador Conectado (Anfitrion)", wifi.transform);
        anfitriao.AddComponent<Image>();
        Text("Nombre", anfitriao.transform);
        // The server object also carries a Cliente_Wifi flagged clienteServidor, next to the
        // separate joining client.
        server.AddComponent<Server_Wifi>().Set("codigodaSala", codigo);
        server.AddComponent<Cliente_Wifi>().Set("clienteServidor", true);
        cliente.AddComponent<Cliente_Wifi>();
        convidado.AddComponent<playerConectado>().Set("server", server.GetComponent<Server_Wifi>()).Set("sprites", vazio);
        // The host-side display reads the joining client and the connect button; the guest display
        // reads the server. Both share the two sprites.
        anfitriao.AddComponent<playerConectado>().Set("is_client", true).Set("cliente", cliente.GetComponent<Cliente_Wifi>())
            .Set("botaoConectar", conectar).Set("sprites", vazio);
        Button("Botao Volver Wifi", wifi.transform, () => { wifi.SetActive(false); modos.SetActive(true); }, "Volver");

        Dicionario(dicionario, modos);
    }

    /// <summary>The category, difficulty, rounds and duration drop-downs of a setup panel.</summary>
    static void Opcoes(Transform painel)
    {
        GameObject categoria = Obj("Dropdown Categoria", painel);
        var cat = categoria.AddComponent<scr_Botao>();
        Text("Seleccion", categoria.transform, "Categoría");
        // Each option sets the shown selection, the category name and its index; "all" uses index
        // 10.
        foreach ((string nome, int indice) in OpcoesCategoria)
            Button("Opcion " + nome, categoria.transform, () => { cat.SelecionarOpcao(nome); Setup().SetCategoria(nome); Setup().SetCategoriaIndex(indice); }, nome);

        GameObject dificuldade = Obj("Dropdown Dificultad", painel);
        var dif = dificuldade.AddComponent<scr_Botao>();
        Text("Seleccion", dificuldade.transform, "Dificultad");
        string[] niveis = { "Básico", "Intermedio", "Avanzado", "Progresivo" };
        for (int i = 0; i < 4; i++)
        {
            // Difficulties run from 1 to 4, the index plus one; d and nome are copied per
            // iteration for the closures.
            int d = i + 1;
            string nome = niveis[i];
            Button("Opcion " + nome, dificuldade.transform, () => { dif.SelecionarOpcao(nome); Setup().SetDificuldade(d); }, nome);
        }

        GameObject rounds = Obj("Dropdown Rondas", painel);
        var rnd = rounds.AddComponent<scr_Botao>();
        Text("Seleccion", rounds.transform, "Rondas");
        // Option names such as "Opcion 10 rondas" repeat in each setup panel; Press picks the one
        // on screen.
        foreach (int r in new[] { 2, 5, 10, 20 })
            Button("Opcion " + r + " rondas", rounds.transform, () => { rnd.SelecionarOpcao(r + " rondas"); Setup().SetRounds(r); }, r + " rondas");

        GameObject duracao = Obj("Dropdown Duracion", painel);
        var dur = duracao.AddComponent<scr_Botao>();
        Text("Seleccion", duracao.transform, "Duración");
        foreach (int s in new[] { 30, 60, 120 })
            Button("Opcion " + s + " segundos", duracao.transform, () => { dur.SelecionarOpcao(s + " segundos"); Setup().SetDuracaoRounds(s); }, s + " segundos");
    }

    /// <summary>The picture dictionary: a carousel of items and the trigger at its centre.</summary>
    static void Dicionario(GameObject painel, GameObject modos)
    {
        GameObject carrossel = Obj("Carrossel", painel.transform);
        var barra = carrossel.AddComponent<Scrollbar>();
        // The carousel's swipe reads this scrollbar, and Fisica uses the scrollbar's value to
        // decide which item is centred.
        var carro = carrossel.AddComponent<swipe>().Set("scrollbar", barra);
        GameObject conteudo = Obj("Conteudo", carrossel.transform);
        // Each pair is a display name and an audio name; here both are equal.
        string[][] itens = { new[] { "Perro", "Perro" }, new[] { "Gato", "Gato" }, new[] { "Manzana", "Manzana" }, new[] { "Guitarra", "Guitarra" } };
        for (int i = 0; i < itens.Length; i++)
        {
            GameObject item = Obj("Item (" + itens[i][0] + ")", conteudo.transform);
            // Items and the centre both carry a Collider, so Fisica can pass them to Host.Trigger.
            item.AddComponent<Collider>();
            item.AddComponent<infoDicionario>().Set("nome", itens[i][0]).Set("nomeAudio", itens[i][1]).Set("index", i);
        }
        GameObject centro = Obj("Centro", painel.transform);
        centro.AddComponent<Collider>();
        centro.AddComponent<playAudio>();
        // The audio source is the centre itself, which carries playAudio.
        var gerente = centro.AddComponent<gerenciadorInfoDicionario>().Set("myAudioMan", centro).Set("conteudoPai", conteudo)
            .Set("displayNomeAtual", Text("Nombre Actual", painel.transform)).Set("swipeScr", carro);
        Button("Botao Siguiente", painel.transform, gerente.proxImagem, ">");
        Button("Botao Anterior", painel.transform, gerente.antImagem, "<");
        Button("Botao Escuchar", painel.transform, gerente.ChamarAudio, "Escuchar");
        Button("Botao Volver Diccionario", painel.transform, () => { painel.SetActive(false); modos.SetActive(true); }, "Volver");
    }

    /// <summary>The physics host's part for the dictionary: the item under the centre enters its trigger.</summary>
    public static void Fisica()
    {
        // The centre exists only while the dictionary panel is active in Gameplay Menu; otherwise
        // Find returns null and nothing happens.
        GameObject centro = GameObject.Find("Centro");
        if (centro == null) return;
        var gerente = centro.GetComponent<gerenciadorInfoDicionario>();
        Transform conteudo = gerente.conteudoPai.transform;
        // Maps the scrollbar value from 0 to 1 onto an item index. With 4 items, 0.4 × 3 = 1.2
        // gives 1, and 0.5 × 3 = 1.5 gives 2 because Math.Round rounds halves to even.
        int item = (int)Math.Round(gerente.swipeScr.scrollbar.value * (conteudo.childCount - 1));
        // A trigger fires only before any item has been entered, or when the centred item changes;
        // this avoids a new entry every frame.
        if (gerente.nome == "" || item != gerente.index)
            Host.Trigger(centro.GetComponent<Collider>(), conteudo.GetChild(item).GetComponent<Collider>());
    }

    // ---- Gameplay ------------------------------------------------------------------------

    static Pergunta[] Perguntas(string[] cartas, int nivel)
    {
        // Indexed by level 0 to 2, the same order as Niveis.
        string[] formas = { "¿Dónde está: {0}?", "Encuentra la carta: {0}", "Muestra rápido: {0}" };
        // One question per card; the only accepted answer is the card's name, and its sound is
        // named, for example, "Pregunta Perro 1".
        return cartas.Select(c => new Pergunta
        {
            pergunta = string.Format(formas[nivel], c),
            snd_pergunta = Som("Pregunta " + c + " " + (nivel + 1)),
            respostas = new[] { c },
        }).ToArray();
    }

    static void Gameplay()
    {
        var sons = new List<Sound> { Som("Som Acerto"), Som("Som Erro"), Som("Acerto") };
        // After the three feedback sounds come one "Sonido <card>" per card, 20 in all.
        sons.AddRange(Categorias.SelectMany(c => c.cartas).Select(c => Som("Sonido " + c)));
        AudioManager audio = Audio("AudioManager (Gameplay)", sons.ToArray());
        Obj("Post Game Info").AddComponent<postGameInfo>();

        GameObject desconectou = Obj("Canvas Player Desconectou");
        GameObject aviso = Panel("Pop Up Jugador Desconectado", desconectou.transform, false);
        var sair = aviso.AddComponent<scr_Botao>();
        Button("Botao Volver al Menu", aviso.transform, () => sair.MudarTela("Gameplay Menu"), "Volver");

        GameObject modos = Obj("Modos");
        GameObject targets = Obj("Targets");
        var managers = new GameObject[Modos.Length];
        var notificacoes = new GameObject[Modos.Length];
        for (int m = 0; m < Modos.Length; m++)
        {
            // Every manager starts inactive and is reported as a panel.
            GameObject man = Obj(Managers[m], modos.transform, false);
            Panels.Add(man);
            managers[m] = man;
            notificacoes[m] = Modo(man, Modos[m], targets);
        }
        // The field order follows the Modos index, matching the managers array.
        modos.AddComponent<setGameMode>().Set("FreePlay", managers[0]).Set("Competitive", managers[1]).Set("Survival", managers[2])
            .Set("CompetitiveMulti", managers[3]).Set("SurvivalMulti", managers[4]).Set("CompetitiveWifi", managers[5]);

        GameObject modelo = Host.Prefab("Modelo 3D");
        modelo.AddComponent<Animation>();
        // The card map is emptied first, so a reload of Gameplay replaces earlier targets.
        Cards.Clear();
        foreach (string carta in Categorias.SelectMany(c => c.cartas))
        {
            // Targets start inactive until Show enables them.
            GameObject alvo = Obj("Target (" + carta + ")", targets.transform, false);
            Cards[carta] = alvo;
            alvo.AddComponent<CallAnimations>().Set("nomeCarta", carta).Set("preFab", modelo)
                .Set("managerFreePlay", managers[0]).Set("managerCompetition", managers[1]).Set("managerSurvival", managers[2])
                .Set("managerCompetitionMulti", managers[3]).Set("managerSurvivalMulti", managers[4]).Set("managerCompetitionWifi", managers[5])
                .Set("notFreePlay", notificacoes[0]).Set("notCompetition", notificacoes[1]).Set("notSurvival", notificacoes[2])
                .Set("notCompetitionMulti", notificacoes[3]).Set("notSurvivalMulti", notificacoes[4]).Set("notCompetitionWifi", notificacoes[5])
                .Set("audioMan", audio).Set("nomeAudioAcerto", carta == "Perro" ? "Sonido Perro" : "");
        }
    }

    /// <summary>One mode's game manager with its texts, questions, buttons and boards; returns its notifications.</summary>
    static GameObject Modo(GameObject man, string modo, GameObject targets)
    {
        Transform t = man.transform;
        var gm = man.AddComponent<gameplayManager>();
        // Every mode's manager gets its own question, score, time, name and player texts, plus the
        // shared targets root.
        gm.Set("textoDisplay", Text("Pregunta", t)).Set("pontuacaoPlayerDisplay", Text("Puntuacion", t)).Set("tempoDisplay", Text("Tiempo", t))
          .Set("nomePlayer", Text("Nombre Jugador", t)).Set("indexPlayerDisplay", Text("Jugador", t)).Set("targets", targets);
        // 10 categories × 3 levels give 30 question fields, named for example
        // "perguntas_Animais_Basico".
        foreach (var c in Categorias)
            for (int n = 0; n < 3; n++)
                gm.Set("perguntas_" + c.pool + "_" + Niveis[n], Perguntas(c.cartas, n));

        GameObject categoria = Obj("Botao Categoria", t);
        GameObject icone = Obj("Icone", categoria.transform);
        icone.AddComponent<Image>();
        Text("Texto", categoria.transform);
        var cat = categoria.AddComponent<scr_Botao>();
        // The icons follow Categorias order, so icon i matches category index i from
        // OpcoesCategoria.
        var icon = categoria.AddComponent<changeIcon>().Set("setup", gm).Set("icones", Categorias.Select(c => Sprite("Icono " + c.categoria)).ToArray());
        // Only Free Play gets in-game category options.
        if (modo == "Free Play")
        {
            // The category drop-down of the game: the icon is shown, or hidden for all categories, as changeIcon.Start does.
            foreach ((string nome, int indice) in OpcoesCategoria)
                Button("Opcion " + nome, categoria.transform, () => { icone.SetActive(indice != 10); cat.MudarCategoria(nome); icon.MudarIcone(indice); }, nome);
        }

        GameObject not = Obj("Notificacoes", t);
        not.AddComponent<LayoutElement>();
        not.AddComponent<expandirSmooth>().Set("alturaFinal", 100f);
        Panel("Acertaste", not.transform, false);
        Panel("Fallaste", not.transform, false);

        bool wifi = modo == "Competition Wifi";
        // The wifi mode advances rounds through PassarRoundsWifi. The button starts hidden.
        GameObject proxima = Button("Botao_Proxima_Perrgunta(Big)", t, wifi ? gm.PassarRoundsWifi : gm.PassarRounds, "Siguiente pregunta", false);

        GameObject fim = Panel("Canvas Fin del Juego", t, false);
        var fimBotao = fim.AddComponent<scr_Botao>();
        Button("Botao Ver Resultados", fim.transform, () => fimBotao.MudarTela("Pos Gameplay"), "Ver resultados");
        gm.Set("proxPerguntaBig", proxima).Set("canvasEndGame", fim).Set("notificacoes", not.GetComponent<expandirSmooth>());

        // Multi and wifi modes get a board tied to this manager.
        if (modo.EndsWith("Multi") || wifi) Placar(t, "Placar").AddComponent<ativarPlayersPlacar>().Set("gameMan", gm);
        if (wifi)
        {
            // In wifi mode, the waiting canvas is active from the start.
            GameObject espera = Panel("Canvas Esperando Jogador", t, true);
            espera.AddComponent<iniciarSincronizado>().Set("textoCanvas", Text("Cuenta", espera.transform, "Esperando al otro jugador"));
            var sair = man.AddComponent<scr_Botao>();
            // The disconnect happens before the scene changes.
            Button("Botao Salir de la Partida", t, () => { sair.DesconectarPartidaWifi(); sair.MudarTela("Gameplay Menu"); }, "Salir");
        }
        else
        {
            var sair = man.AddComponent<scr_Botao>();
            Button("Botao Salir", t, () => sair.MudarTela("Gameplay Menu"), "Salir");
        }
        return not;
    }

    /// <summary>A board: child 0 the header, then "Player 1".."Player 4" with 20 round icons and the name at child 20.</summary>
    static GameObject Placar(Transform parent, string name, bool active = true)
    {
        GameObject placar = Obj(name, parent, active);
        // The header is child 0 and starts hidden, as do the four player cards after it.
        Panel("Cabecera", placar.transform, false);
        Sprite[] icones = { Sprite("Icono Acerto"), Sprite("Icono Error") };
        for (int p = 1; p <= 4; p++)
        {
            GameObject card = Obj("Player " + p, placar.transform, false);
            // Round icons are children 0 to 19 of each card, so "Nombre" ends up as child 20.
            for (int r = 0; r < 20; r++) Obj("Ronda " + (r + 1), card.transform).AddComponent<Image>();
            Text("Nombre", card.transform);
            card.AddComponent<scoreAnswerCheck>().Set("icones", icones);
        }
        return placar;
    }

    // ---- Pos Gameplay --------------------------------------------------------------------

    static void PosGameplay()
    {
        GameObject canvas = Obj("Canvas PosGameplay");
        // Both result panels start hidden.
        GameObject individual = Panel("Resultado Individual", canvas.transform, false);
        individual.AddComponent<popularScore>().Set("nomePlayerDisplay", Text("Nombre", individual.transform))
            .Set("pontuacaoFinalDisplay", Text("Puntos", individual.transform)).Set("tempoFinalDisplay", Text("Tiempo", individual.transform));
        GameObject multi = Panel("Resultado Multijugador", canvas.transform, false);
        Placar(multi.transform, "Placar Final").AddComponent<ativarPlayersPlacar>();

        GameObject painel = Obj("Ranking");
        var categorias = new List<ClasseCategoria>();
        // There are 11 categories (all, then 10 others), each with 4 difficulties of 5 empty
        // player slots; only entry 0 is named.
        for (int c = 0; c < 11; c++)
            categorias.Add(new ClasseCategoria
            {
                nomeCategoria = c == 0 ? "Todas las Categorías" : "",
                dificuldades = Enumerable.Range(0, 4).Select(d => new ClasseDificuldade
                {
                    players = Enumerable.Range(0, 5).Select(i => new playersInfo()).ToList(),
                }).ToList(),
            });
        var rank = painel.AddComponent<ranking>().Set("postGameRanking", true).Set("rankings", new ClasseRankings { categorias = categorias })
            .Set("textoCategoria", Text("Categoria", painel.transform)).Set("textoDificuldade", Text("Dificultad", painel.transform));
        // Rows "1 lugar" to "5 lugar", each with name, points and time texts.
        for (int i = 1; i <= 5; i++)
        {
            GameObject linha = Obj(i + " lugar", painel.transform);
            Text("Nombre", linha.transform);
            Text("Puntos", linha.transform);
            Text("Tiempo", linha.transform);
        }
        // The button order differs from Categorias; each button passes its category's name, not an
        // index.
        string[] ordem = { "Todas las Categorías", "Animales", "Frutas", "Muebles y Electrodomésticos", "Estados de Ánimo", "Instrumentos Musicales", "Profesiones", "Lugares de la Ciudad", "Útiles Escolares", "Estaciones del Año", "Deportes" };
        foreach (string c in ordem) Button("Ranking " + c, painel.transform, () => rank.ChangeCategoria(c), c);
        // n copies d so that each closure keeps its own difficulty, from 1 to 4.
        for (int d = 1; d <= 4; d++) { int n = d; Button("Ranking Dificultad " + d, painel.transform, () => rank.ChangeDificuldade(n)); }
        Button("Botao Borrar Ranking", painel.transform, rank.ClearRank, "Borrar");

        GameObject botoes = Obj("Botones");
        var nav = botoes.AddComponent<scr_Botao>();
        var reset = botoes.AddComponent<resetGame>();
        // Replay, mode change and menu all go through components on "Botones".
        Button("Botao Jugar de Nuevo", botoes.transform, reset.Reset, "Jugar de nuevo");
        Button("Botao Cambiar Modo", botoes.transform, nav.ChangeGameMode, "Cambiar modo");
        Button("Botao Menu", botoes.transform, () => nav.MudarTela("Gameplay Menu"), "Menú");
    }
}
