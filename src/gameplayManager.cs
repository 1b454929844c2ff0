/*
 * Runs one quiz match in a Unity scene. Awake copies the match settings from the "Setup Info"
 * object, builds a question queue from the inspector arrays for the chosen category and level,
 * gives each queued question its own AudioSource, and keeps the players whose name is not empty.
 * Update drives the per-player clock or the shared countdown and refreshes the name, score and
 * player-number texts according to the mode string. AcertarPergunta and ErrarPergunta mark the
 * question answered and arm dlayScore, which FixedUpdate counts down in two competition modes
 * before it calls ChamarPlacar. PassarRounds moves the turn to the next player and round, then
 * calls ChamarProximaPergunta to draw a random question; in "Competition Wifi" the non-server side
 * only sends a drawn index, and ChamarProximaPerguntaServer shows the question at a given index.
 * Reaching the last round copies the results to "Post Game Info" and activates canvasEndGame.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using System.Linq;


/// <summary>
/// MonoBehaviour whose Awake looks up "AudioManager (Gameplay)" and "Setup Info" by name, so both
/// objects must exist and be active when the scene loads.
/// </summary>
public class gameplayManager : MonoBehaviour
{
    [Header("Setup")]
    public List<playersInfo> playersAtivos;
    /// <summary>
    /// Index into playersAtivos of the player whose turn it is. In "Competition Wifi" index 0 is
    /// the turn of the server side and index 1 the turn of the client side, which is how the
    /// targets, the next-question button and question audio are gated.
    /// </summary>
    public int playerAtual;
    /// <summary>
    /// Starts as the name of the first setup slot; in the competition modes Update overwrites it
    /// each frame with the current player's name.
    /// </summary>
    public string playerName;
    /// <summary>
    /// Compared against exact category strings such as "Animales" or "Todas las Categorías"; a
    /// string that matches none of them leaves filaPerguntas as it was.
    /// </summary>
    public string categoriaSelecionada;
    public int categoriaIndex;
    /// <summary>
    /// Level 1 selects the _Basico arrays, 2 the _Intermediario arrays and 3 the _Avancado arrays.
    /// Level 4 is only read in the "Todas las Categorías" branches, where the pool depends on
    /// roundAtual.
    /// </summary>
    public int dificuldadeSelecionada;
    /// <summary>
    /// Number of rounds in the match. It is the denominator in "score/rounds" texts, the length
    /// used when ending the match, and the value copied into each player's numeroRounds.
    /// </summary>
    public int roundsSelecionados;
    /// <summary>
    /// Zero-based round counter. PassarRounds increments it after the last player of a round, it is
    /// compared with roundsSelecionados to end the match, and it indexes each player's respostas
    /// array in ChamarPlacar.
    /// </summary>
    public int roundAtual;
    /// <summary>
    /// In the Survival modes this is the starting value of ctdwn in seconds, and the amount used to
    /// work out how much time was spent once the countdown ends.
    /// </summary>
    public int duracaoRounds;

    /// <summary>
    /// Copy of the current player's tempoPlayer, taken each frame before that frame's increment in
    /// the competition modes.
    /// </summary>
    public float tempoAtual;
    /// <summary>
    /// Survival countdown in seconds. It is a single field, so in "Survival Multi" every player
    /// draws from the same countdown.
    /// </summary>
    public float ctdwn;
    /// <summary>
    /// True from the moment the current question is answered until the next question is shown.
    /// While it is true the per-player clock and the survival countdown stop advancing.
    /// </summary>
    public bool respondido;
    /// <summary>
    /// Result of the latest answer, set by AcertarPergunta or ErrarPergunta and read later by
    /// ChamarPlacar to record a hit or a miss.
    /// </summary>
    public bool acertou;
    /// <summary>
    /// Guard so the elapsed survival time is added to tempoPlayer only once, because Update keeps
    /// running the end-of-countdown block every frame after ctdwn reaches zero.
    /// </summary>
    private bool somou = true;
    /// <summary>
    /// Read from setupInfo only in "Competition Wifi"; in the other modes it keeps its serialized
    /// value.
    /// </summary>
    public bool is_server;


    [Header("Textos")]
    [SerializeField]
    private TMP_Text textoDisplay;
    [SerializeField]
    private TMP_Text pontuacaoPlayerDisplay;
    [SerializeField]
    private TMP_Text tempoDisplay;
    [SerializeField]
    private TMP_Text nomePlayer;
    [SerializeField]
    private TMP_Text indexPlayerDisplay;


    [Header("Pergunta Atual")]
    public Pergunta perguntaAtual;
    /// <summary>
    /// Name of an extra sound that PararAudios stops along with "Som Erro" and "Som Acerto".
    /// </summary>
    public string somAcerto;

    [Header("Animais")]
    public Pergunta[] perguntas_Animais_Basico;
    public Pergunta[] perguntas_Animais_Intermediario;
    public Pergunta[] perguntas_Animais_Avancado;

    [Header("Esportes")]
    public Pergunta[] perguntas_Esportes_Basico;
    public Pergunta[] perguntas_Esportes_Intermediario;
    public Pergunta[] perguntas_Esportes_Avancado;

    [Header("Frutas")]
    public Pergunta[] perguntas_Frutas_Basico;
    public Pergunta[] perguntas_Frutas_Intermediario;
    public Pergunta[] perguntas_Frutas_Avancado;

    [Header("Objetos Escolares")]
    public Pergunta[] perguntas_ObjetosEscolares_Basico;
    public Pergunta[] perguntas_ObjetosEscolares_Intermediario;
    public Pergunta[] perguntas_ObjetosEscolares_Avancado;

    [Header("Profissoes")]
    public Pergunta[] perguntas_Profissoes_Basico;
    public Pergunta[] perguntas_Profissoes_Intermediario;
    public Pergunta[] perguntas_Profissoes_Avancado;

    [Header("Mobilia")]
    public Pergunta[] perguntas_Mobilia_Basico;
    public Pergunta[] perguntas_Mobilia_Intermediario;
    public Pergunta[] perguntas_Mobilia_Avancado;

    [Header("Instrumentos")]
    public Pergunta[] perguntas_Instrumentos_Basico;
    public Pergunta[] perguntas_Instrumentos_Intermediario;
    public Pergunta[] perguntas_Instrumentos_Avancado;

    [Header("Lugares")]
    public Pergunta[] perguntas_Lugares_Basico;
    public Pergunta[] perguntas_Lugares_Intermediario;
    public Pergunta[] perguntas_Lugares_Avancado;

    [Header("Humores")]
    public Pergunta[] perguntas_Humores_Basico;
    public Pergunta[] perguntas_Humores_Intermediario;
    public Pergunta[] perguntas_Humores_Avancado;

    [Header("Estacoes")]
    public Pergunta[] perguntas_Estacoes_Basico;
    public Pergunta[] perguntas_Estacoes_Intermediario;
    public Pergunta[] perguntas_Estacoes_Avancado;


    /// <summary>
    /// Questions still available to draw. Each draw removes the chosen entry, so a question does
    /// not repeat until the queue is rebuilt from the arrays when it runs empty or when roundAtual
    /// is exactly 50 or 75.
    /// </summary>
    public List<Pergunta> filaPerguntas;

    /// <summary>
    /// Random position drawn into filaPerguntas for the question shown outside the Wifi mode.
    /// </summary>
    private int proxPerguntaIndex;

    /// <summary>
    /// Found by name in Awake and used for every named sound that is played or stopped.
    /// </summary>
    private AudioManager audioMan;

    /// <summary>
    /// Found by name in Awake. Most methods read setupInfo.modoDeJogo from it on every call without
    /// a null check, so the object has to exist for the whole match.
    /// </summary>
    public GameObject setup;
    /// <summary>
    /// Big next-question button: shown after an answer, hidden again when a new question is shown,
    /// and made non-interactive on the side of the player who just answered.
    /// </summary>
    public GameObject proxPerguntaBig;
    /// <summary>
    /// Being active marks the match as over; Update stops both clocks while it is active in the
    /// hierarchy.
    /// </summary>
    public GameObject canvasEndGame;
    /// <summary>
    /// Shown only to the side whose turn it is in "Competition Wifi".
    /// </summary>
    public GameObject targets;
    /// <summary>
    /// Feedback panel: Ir() is called after each answer, child 0 is shown for a correct answer and
    /// child 1 for a wrong one.
    /// </summary>
    public expandirSmooth notificacoes;

    /// <summary>
    /// Runs once before the match starts; everything the other methods rely on (queue, audio
    /// sources, active players, starting texts) is prepared here.
    /// </summary>
    private void Awake()
    {
        // GameObject.Find matches the exact name and only finds active objects; if it returns
        // null, GetComponent throws here and the rest of Awake does not run.
        audioMan = GameObject.Find("AudioManager (Gameplay)").GetComponent<AudioManager>();
        setup = GameObject.Find("Setup Info");
        // Without the setup object the settings keep their inspector values in this block.
        if (setup != null)
        {
            // Shows the first slot's name straight away; Update later replaces the text with the
            // name taken from playersAtivos.
            playerName = setup.GetComponent<setupInfo>().players[0].nomePlayer;
            categoriaSelecionada = setup.GetComponent<setupInfo>().categoriaSelecionada;
            categoriaIndex = setup.GetComponent<setupInfo>().categoriaIndex;
            dificuldadeSelecionada = setup.GetComponent<setupInfo>().dificuldadeSelecionada;
            roundsSelecionados = setup.GetComponent<setupInfo>().roundsSelecionados;
            duracaoRounds = setup.GetComponent<setupInfo>().duracaoRounds;
        }
        // The match always begins at round 0 with the first active player.
        roundAtual = 0;

        playerAtual = 0;
        nomePlayer.text = playerName;

        // A queue already filled in the inspector is kept as it is; the arrays are only used when
        // the queue is missing or empty.
        if (filaPerguntas == null || filaPerguntas.Count == 0)
        {
            // For all categories the ten arrays of one level are concatenated into one list; the
            // order does not matter because draws pick a random index.
            if (categoriaSelecionada == "Todas las Categorías")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Animais_Basico.ToList();
                    filaPerguntas.AddRange(perguntas_Esportes_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Frutas_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_ObjetosEscolares_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Profissoes_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Mobilia_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Instrumentos_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Lugares_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Humores_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Estacoes_Basico.ToList());
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Animais_Intermediario.ToList();
                    filaPerguntas.AddRange(perguntas_Esportes_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Frutas_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_ObjetosEscolares_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Profissoes_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Mobilia_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Instrumentos_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Lugares_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Humores_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Estacoes_Intermediario.ToList());
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Animais_Avancado.ToList();
                    filaPerguntas.AddRange(perguntas_Esportes_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Frutas_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_ObjetosEscolares_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Profissoes_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Mobilia_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Instrumentos_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Lugares_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Humores_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Estacoes_Avancado.ToList());
                }

                // Level 4 starts from the same basic pool as level 1; ChamarProximaPergunta
                // replaces it later in the match.
                if (dificuldadeSelecionada == 4)
                {
                    filaPerguntas = perguntas_Animais_Basico.ToList();
                    filaPerguntas.AddRange(perguntas_Esportes_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Frutas_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_ObjetosEscolares_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Profissoes_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Mobilia_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Instrumentos_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Lugares_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Humores_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Estacoes_Basico.ToList());
                }

            }

            // Each single category handles only levels 1 to 3, so here the queue is one copy of
            // that category's array for the chosen level.
            if (categoriaSelecionada == "Animales")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Animais_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Animais_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Animais_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Deportes")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Esportes_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Esportes_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Esportes_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Frutas")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Frutas_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Frutas_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Frutas_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Útiles Escolares")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_ObjetosEscolares_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_ObjetosEscolares_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_ObjetosEscolares_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Profesiones")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Profissoes_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Profissoes_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Profissoes_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Muebles y Electrodomésticos")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Mobilia_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Mobilia_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Mobilia_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Instrumentos Musicales")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Instrumentos_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Instrumentos_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Instrumentos_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Lugares de la Ciudad")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Lugares_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Lugares_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Lugares_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Estados de Ánimo")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Humores_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Humores_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Humores_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Estaciones del Año")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Estacoes_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Estacoes_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Estacoes_Avancado.ToList();
                }
            }
        }

        // Every queued question gets a new AudioSource on this GameObject, loaded with its clip
        // and loop setting at volume 1 and pitch 1. ChamarAudioPergunta and PararAudios later work
        // on these sources.
        foreach (Pergunta p in filaPerguntas)
        {
            p.snd_pergunta.source = gameObject.AddComponent<AudioSource>();
            p.snd_pergunta.source.clip = p.snd_pergunta.clip;
            p.snd_pergunta.source.volume = 1;
            p.snd_pergunta.source.pitch = 1;
            p.snd_pergunta.source.loop = p.snd_pergunta.loop;
        }


        // Slots whose name is empty count as unused; the named ones are added in slot order, so
        // with slots "A", "", "B" the players are A at index 0 and B at index 1.
        foreach (playersInfo p in setup.GetComponent<setupInfo>().players)
        {
            if (p.nomePlayer != "")
            {
                playersAtivos.Add(p);
            }
        }


        // Every active player gets the same numeroRounds as the match.
        foreach (playersInfo player in playersAtivos)
        {
            player.numeroRounds = roundsSelecionados;
        }


        // Setup per mode; a mode string that matches no case leaves all texts and counters as they
        // are.
        switch (setup.GetComponent<setupInfo>().modoDeJogo)
        {
            case "Free Play":
                break;
            case "Survival":
                // The survival countdown begins at the full round duration, e.g. 60 seconds when
                // duracaoRounds is 60.
                ctdwn = duracaoRounds;
                break;
            case "Competition":
                // Shows the first player's score against the round count, e.g. "0/10" for a score
                // of 0 in a ten-round match.
                pontuacaoPlayerDisplay.text = playersAtivos[playerAtual].pontuacaoPlayer + "/" + roundsSelecionados;
                break;
            case "Competition Wifi":

                // The server flag is only read from setup in this mode; it decides which
                // playerAtual value counts as this side's turn.
                is_server = setup.GetComponent<setupInfo>().is_server;
                indexPlayerDisplay.text = (playerAtual + 1).ToString();
                pontuacaoPlayerDisplay.text = playersAtivos[playerAtual].pontuacaoPlayer + "/" + roundsSelecionados;
                // Starting as answered keeps Update from running this player's clock before the
                // first question is shown.
                respondido = true;
                Debug.Log("respondido = true");

                break;

            case "Competition Multi":

                indexPlayerDisplay.text = (playerAtual + 1).ToString();
                pontuacaoPlayerDisplay.text = playersAtivos[playerAtual].pontuacaoPlayer + "/" + roundsSelecionados;


                break;

            case "Survival Multi":

                // One shared countdown for all players in this mode, plus the player number text.
                ctdwn = duracaoRounds;
                indexPlayerDisplay.text = (playerAtual + 1).ToString();


                break;
        }



    }

    /// <summary>
    /// Per-frame driver: each mode block updates the clock or countdown, and the texts below it are
    /// refreshed unless the survival block returns early.
    /// </summary>
    private void Update()
    {
        // Since && binds tighter than ||, this reads as (setup exists and mode is "Competition")
        // or (setup exists and mode is "Competition Multi").
        if (setup != null && setup.GetComponent<setupInfo>().modoDeJogo == "Competition" || setup != null && setup.GetComponent<setupInfo>().modoDeJogo == "Competition Multi")
        {
            tempoAtual = playersAtivos[playerAtual].tempoPlayer;
            playerName = playersAtivos[playerAtual].nomePlayer;
            // The clock only runs while the question is unanswered and the end canvas is hidden;
            // adding Time.deltaTime each frame makes tempoPlayer a total in seconds, e.g. 60
            // frames of about 0.0167 s add about one second.
            if (!respondido && (canvasEndGame.activeInHierarchy == false))
            {
                playersAtivos[playerAtual].tempoPlayer += 1 * Time.deltaTime;
            }
            // "F0" rounds to whole seconds, so 12.6 is shown as "13".
            tempoDisplay.text = playersAtivos[playerAtual].tempoPlayer.ToString("F0");
        }

        // Same per-player clock as the competition block above, plus the turn gating below.
        if (setup != null && setup.GetComponent<setupInfo>().modoDeJogo == "Competition Wifi")
        {
            tempoAtual = playersAtivos[playerAtual].tempoPlayer;
            playerName = playersAtivos[playerAtual].nomePlayer;
            if (!respondido && (canvasEndGame.activeInHierarchy == false))
            {
                playersAtivos[playerAtual].tempoPlayer += 1 * Time.deltaTime;
            }
            tempoDisplay.text = playersAtivos[playerAtual].tempoPlayer.ToString("F0");


            // The server side plays on playerAtual 0 and the client side on playerAtual 1; each
            // side hides the targets while it is the other side's turn.
            if (is_server == true)
            {
                if (playerAtual != 0 )
                {
                    targets.SetActive(false);
                }
                else
                {
                    targets.SetActive(true);
                }
            }

            else
            {
                if (playerAtual != 1)
                {
                    targets.SetActive(false);
                }
                else
                {
                    targets.SetActive(true);
                }
            }
        }

        // Survival block: one countdown that ends the match for everyone when it runs out.
        if (setup != null && setup.GetComponent<setupInfo>().modoDeJogo == "Survival" || setup != null && setup.GetComponent<setupInfo>().modoDeJogo == "Survival Multi")
        {
            if (!respondido && (canvasEndGame.activeInHierarchy == false))
            {
                // Counts down in real seconds while the question is still open and the match is
                // running.
                ctdwn -= 1 * Time.deltaTime;
            }
            tempoDisplay.text = ctdwn.ToString("F0");

            // The block below runs on every frame once the countdown reaches or passes zero.
            if (ctdwn <= 0)
            {
                if (somou)
                {
                    // Adds the time spent, duracaoRounds minus what is left; with 60 s and ctdwn
                    // at -0.02 after the last frame, 60.02 is added to the current player's
                    // tempoPlayer.
                    playersAtivos[playerAtual].tempoPlayer += duracaoRounds - ctdwn;
                    somou = false;
                }

                // The results are handed to "Post Game Info" on every frame in this state, since
                // Update keeps running while the end canvas is shown.
                GameObject.Find("Post Game Info").GetComponent<postGameInfo>().playersResutados = playersAtivos;
                GameObject.Find("Post Game Info").GetComponent<postGameInfo>().numeroRoundsTotal = roundsSelecionados;
                GameObject.Find("Post Game Info").GetComponent<postGameInfo>().dificuldade = dificuldadeSelecionada;
                GameObject.Find("Post Game Info").GetComponent<postGameInfo>().modoDeJogo = setup.GetComponent<setupInfo>().modoDeJogo;
                GameObject.Find("Post Game Info").GetComponent<postGameInfo>().categoria = categoriaSelecionada;

                if (!canvasEndGame.activeInHierarchy)
                {
                    canvasEndGame.SetActive(true);
                }
                // Returning here skips the name, score and player-number refresh below once the
                // countdown has ended.
                return;

            }
        }




        // Name text follows the current player, so it changes as soon as PassarRounds moves
        // playerAtual.
        nomePlayer.text = playersAtivos[playerAtual].nomePlayer;
        // Survival and Free Play show a plain count such as "7"; every other mode shows it against
        // the round count, such as "7/10".
        if (setup.GetComponent<setupInfo>().modoDeJogo == "Survival" || setup.GetComponent<setupInfo>().modoDeJogo == "Survival Multi" || setup != null && setup.GetComponent<setupInfo>().modoDeJogo == "Free Play")
        {
            pontuacaoPlayerDisplay.text = playersAtivos[playerAtual].pontuacaoPlayer.ToString();
        }

        else
        {
            pontuacaoPlayerDisplay.text = playersAtivos[playerAtual].pontuacaoPlayer + "/" + roundsSelecionados;
        }

        // The player number is shown only in the modes where several players share the screen or
        // the match.
        if (setup.GetComponent<setupInfo>().modoDeJogo == "Competition Wifi" || setup.GetComponent<setupInfo>().modoDeJogo == "Competition Multi" || setup.GetComponent<setupInfo>().modoDeJogo == "Survival Multi")
        {
            indexPlayerDisplay.text = (playerAtual + 1).ToString();
        }

    }

    /// <summary>
    /// Counts the scoreboard delay in fixed steps. dlayScore is -1 when idle; an answer sets it to
    /// 120, each step here lowers it by one, and at 0 ChamarPlacar runs and lowers it to -1 so it
    /// fires once. At Unity's default fixed step of 0.02 s, 120 steps take about 2.4 seconds.
    /// </summary>
    private void FixedUpdate()
    {
        if (setup.GetComponent<setupInfo>().modoDeJogo == "Competition Wifi" || setup.GetComponent<setupInfo>().modoDeJogo == "Competition Multi")
        {
            if (dlayScore > 0)
            {
                dlayScore--;
            }
            if (dlayScore == 0)
            {
                ChamarPlacar();
            }
        }
    }

    /// <summary>
    /// Scoreboard delay in fixed steps; -1 means no scoreboard pending, any positive value is the
    /// number of steps left.
    /// </summary>
    public int dlayScore = -1;

    /// <summary>
    /// Ends the match when the last round is reached, otherwise makes sure the queue has questions
    /// and shows the next one, or in "Competition Wifi" only asks for one by sending an index.
    /// </summary>
    public void ChamarProximaPergunta()
    {

        // Free Play has no round limit and never ends the match here.
        if (setup.GetComponent<setupInfo>().modoDeJogo != "Free Play")
        {
            // Reached when PassarRounds has already advanced roundAtual to roundsSelecionados.
            if (roundAtual == roundsSelecionados)
            {

                // Each line finds "Post Game Info" again by name; the object must be active for
                // the find to succeed.
                GameObject.Find("Post Game Info").GetComponent<postGameInfo>().playersResutados = playersAtivos;
                GameObject.Find("Post Game Info").GetComponent<postGameInfo>().numeroRoundsTotal = roundsSelecionados;
                GameObject.Find("Post Game Info").GetComponent<postGameInfo>().dificuldade = dificuldadeSelecionada;
                GameObject.Find("Post Game Info").GetComponent<postGameInfo>().modoDeJogo = setup.GetComponent<setupInfo>().modoDeJogo;
                GameObject.Find("Post Game Info").GetComponent<postGameInfo>().categoria = categoriaSelecionada;
                canvasEndGame.SetActive(true);

                return;

            }
        }


        // Rebuilds when the queue is empty and also whenever roundAtual is exactly 50 or 75, for
        // every level. With several players, each call made while roundAtual holds one of those
        // values rebuilds again, because the check looks at the round number and not at a change
        // of round.
        if (filaPerguntas == null || filaPerguntas.Count == 0 || roundAtual == 50 || roundAtual == 75)
        {
            if (categoriaSelecionada == "Todas las Categorías")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Animais_Basico.ToList();
                    filaPerguntas.AddRange(perguntas_Esportes_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Frutas_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_ObjetosEscolares_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Profissoes_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Mobilia_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Instrumentos_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Lugares_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Humores_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Estacoes_Basico.ToList());
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Animais_Intermediario.ToList();
                    filaPerguntas.AddRange(perguntas_Esportes_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Frutas_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_ObjetosEscolares_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Profissoes_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Mobilia_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Instrumentos_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Lugares_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Humores_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Estacoes_Intermediario.ToList());
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Animais_Avancado.ToList();
                    filaPerguntas.AddRange(perguntas_Esportes_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Frutas_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_ObjetosEscolares_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Profissoes_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Mobilia_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Instrumentos_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Lugares_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Humores_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Estacoes_Avancado.ToList());
                }

                // The queue starts with basic questions below round 50. At round 50 it switches to
                // intermediate, and at round 75 to advanced. A queue that runs empty in between
                // is refilled from the pool of its round.
                if (dificuldadeSelecionada == 4 && roundAtual < 50)
                {
                    // The old list object is emptied before filaPerguntas is pointed at a new list
                    // built from the arrays.
                    filaPerguntas.Clear();

                    filaPerguntas = perguntas_Animais_Basico.ToList();
                    filaPerguntas.AddRange(perguntas_Esportes_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Frutas_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_ObjetosEscolares_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Profissoes_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Mobilia_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Instrumentos_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Lugares_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Humores_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Estacoes_Basico.ToList());
                }

                if (dificuldadeSelecionada == 4 && roundAtual >= 50 && roundAtual < 75)
                {
                    filaPerguntas.Clear();
                    // Removes every AudioSource on this GameObject, including the ones made for
                    // the questions of the previous pool. Unity's Destroy takes effect at the end
                    // of the frame, and the loop after the category checks adds fresh sources for
                    // the new queue.
                    foreach (AudioSource source in GetComponents<AudioSource>())
                    {
                        Destroy(source);
                        // source.name is the name of the GameObject the component sits on.
                        Debug.Log("Audio Source Destroido: " + source.name);
                    }
                    filaPerguntas = perguntas_Animais_Intermediario.ToList();
                    filaPerguntas.AddRange(perguntas_Esportes_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Frutas_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_ObjetosEscolares_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Profissoes_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Mobilia_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Instrumentos_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Lugares_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Humores_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Estacoes_Intermediario.ToList());
                }

                if (dificuldadeSelecionada == 4 && roundAtual >= 75)
                {
                    filaPerguntas.Clear();
                    foreach (AudioSource source in GetComponents<AudioSource>())
                    {
                        Destroy(source);
                    }
                    filaPerguntas = perguntas_Animais_Avancado.ToList();
                    filaPerguntas.AddRange(perguntas_Esportes_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Frutas_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_ObjetosEscolares_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Profissoes_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Mobilia_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Instrumentos_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Lugares_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Humores_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Estacoes_Avancado.ToList());
                }
            }

            // Single categories again handle only levels 1 to 3, each rebuilding from one array.
            if (categoriaSelecionada == "Animales")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Animais_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Animais_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Animais_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Deportes")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Esportes_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Esportes_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Esportes_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Frutas")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Frutas_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Frutas_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Frutas_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Útiles Escolares")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_ObjetosEscolares_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_ObjetosEscolares_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_ObjetosEscolares_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Profesiones")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Profissoes_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Profissoes_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Profissoes_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Muebles y Electrodomésticos")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Mobilia_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Mobilia_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Mobilia_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Instrumentos Musicales")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Instrumentos_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Instrumentos_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Instrumentos_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Lugares de la Ciudad")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Lugares_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Lugares_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Lugares_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Estados de Ánimo")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Humores_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Humores_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Humores_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Estaciones del Año")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Estacoes_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Estacoes_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Estacoes_Avancado.ToList();
                }
            }

            // Any source a question still holds from an earlier rebuild is destroyed before a new
            // one is added, so each queued question ends up with exactly one source made by this
            // loop.
            foreach (Pergunta p in filaPerguntas)
            {
                if (p.snd_pergunta.source != null)
                {
                    Destroy(p.snd_pergunta.source);
                }
                p.snd_pergunta.source = gameObject.AddComponent<AudioSource>();
                p.snd_pergunta.source.clip = p.snd_pergunta.clip;
                p.snd_pergunta.source.volume = 1;
                p.snd_pergunta.source.pitch = 1;
                p.snd_pergunta.source.loop = p.snd_pergunta.loop;
            }
        }


        // Wifi questions are requested over the network; every other mode draws and shows the
        // question locally.
        switch (setup.GetComponent<setupInfo>().modoDeJogo)
        {

            case "Competition Wifi":

                // Only the non-server side sends a request, as "&INDEX_PROX_PERGUNTA|n";
                // Random.Range with ints excludes the upper bound, so with 30 questions queued n
                // is between 0 and 29. The server side does nothing in this method for this mode.
                if (!is_server)
                {
                    GameObject.Find("Cliente (Wifi)").GetComponent<Cliente_Wifi>().Send("&INDEX_PROX_PERGUNTA|" + UnityEngine.Random.Range(0, filaPerguntas.Count));
                    Debug.Log("Cliente Mandou Mensagem para o SERVIDOR chamar a proxima pergunta");
                }

                break;

            default:
                // With 30 questions queued the index is between 0 and 29; Random.Range(0, 0)
                // returns 0 when the queue is empty.
                proxPerguntaIndex = UnityEngine.Random.Range(0, filaPerguntas.Count);
                perguntaAtual = filaPerguntas[proxPerguntaIndex];
                textoDisplay.text = perguntaAtual.pergunta;
                // Hides the next-question button until this question is answered.
                proxPerguntaBig.SetActive(false); // proxima pergunta BIG
                // Clearing the flag restarts the clock or countdown in Update.
                respondido = false;
                ChamarAudioPergunta();
                // Removing after the draw keeps this question out of later draws until the queue
                // is rebuilt; the entries after it shift down by one.
                filaPerguntas.RemoveAt(proxPerguntaIndex);
                Debug.Log(filaPerguntas.Count);
                break;
        }


    }

    /// <summary>
    /// Shows the question at indexPergunta. It ends the match first in the three competition modes
    /// when the last round is reached, and rebuilds the queue under the same conditions as
    /// ChamarProximaPergunta.
    /// </summary>
    public void ChamarProximaPerguntaServer(int indexPergunta)
    {
        // Each of the three terms pairs the round check with one competition mode, so a mode
        // outside these three never ends the match here.
        if (roundAtual == roundsSelecionados && setup.GetComponent<setupInfo>().modoDeJogo == "Competition Wifi" || (roundAtual == roundsSelecionados && setup.GetComponent<setupInfo>().modoDeJogo == "Competition" || roundAtual == roundsSelecionados && setup.GetComponent<setupInfo>().modoDeJogo == "Competition Multi"))
        {

            GameObject.Find("Post Game Info").GetComponent<postGameInfo>().playersResutados = playersAtivos;
            GameObject.Find("Post Game Info").GetComponent<postGameInfo>().numeroRoundsTotal = roundsSelecionados;
            GameObject.Find("Post Game Info").GetComponent<postGameInfo>().dificuldade = dificuldadeSelecionada;
            GameObject.Find("Post Game Info").GetComponent<postGameInfo>().modoDeJogo = setup.GetComponent<setupInfo>().modoDeJogo;
            GameObject.Find("Post Game Info").GetComponent<postGameInfo>().categoria = categoriaSelecionada;
            canvasEndGame.SetActive(true);

            return;

        }


        // Same rebuild rule as ChamarProximaPergunta: an empty queue, or roundAtual at exactly 50
        // or 75.
        if (filaPerguntas == null || filaPerguntas.Count == 0 || roundAtual == 50 || roundAtual == 75)
        {
            if (categoriaSelecionada == "Todas las Categorías")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Animais_Basico.ToList();
                    filaPerguntas.AddRange(perguntas_Esportes_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Frutas_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_ObjetosEscolares_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Profissoes_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Mobilia_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Instrumentos_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Lugares_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Humores_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Estacoes_Basico.ToList());
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Animais_Intermediario.ToList();
                    filaPerguntas.AddRange(perguntas_Esportes_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Frutas_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_ObjetosEscolares_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Profissoes_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Mobilia_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Instrumentos_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Lugares_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Humores_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Estacoes_Intermediario.ToList());
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Animais_Avancado.ToList();
                    filaPerguntas.AddRange(perguntas_Esportes_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Frutas_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_ObjetosEscolares_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Profissoes_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Mobilia_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Instrumentos_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Lugares_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Humores_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Estacoes_Avancado.ToList());
                }

                if (dificuldadeSelecionada == 4 && roundAtual < 50)
                {
                    filaPerguntas.Clear();

                    filaPerguntas = perguntas_Animais_Basico.ToList();
                    filaPerguntas.AddRange(perguntas_Esportes_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Frutas_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_ObjetosEscolares_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Profissoes_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Mobilia_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Instrumentos_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Lugares_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Humores_Basico.ToList());
                    filaPerguntas.AddRange(perguntas_Estacoes_Basico.ToList());
                }

                if (dificuldadeSelecionada == 4 && roundAtual >= 50 && roundAtual < 75)
                {
                    filaPerguntas.Clear();
                    foreach (AudioSource source in GetComponents<AudioSource>())
                    {
                        Destroy(source);
                        Debug.Log("Audio Source Destroido: " + source.name);
                    }
                    filaPerguntas = perguntas_Animais_Intermediario.ToList();
                    filaPerguntas.AddRange(perguntas_Esportes_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Frutas_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_ObjetosEscolares_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Profissoes_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Mobilia_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Instrumentos_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Lugares_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Humores_Intermediario.ToList());
                    filaPerguntas.AddRange(perguntas_Estacoes_Intermediario.ToList());
                }

                if (dificuldadeSelecionada == 4 && roundAtual >= 75)
                {
                    filaPerguntas.Clear();
                    foreach (AudioSource source in GetComponents<AudioSource>())
                    {
                        Destroy(source);
                    }
                    filaPerguntas = perguntas_Animais_Avancado.ToList();
                    filaPerguntas.AddRange(perguntas_Esportes_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Frutas_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_ObjetosEscolares_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Profissoes_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Mobilia_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Instrumentos_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Lugares_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Humores_Avancado.ToList());
                    filaPerguntas.AddRange(perguntas_Estacoes_Avancado.ToList());
                }
            }

            if (categoriaSelecionada == "Animales")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Animais_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Animais_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Animais_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Deportes")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Esportes_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Esportes_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Esportes_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Frutas")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Frutas_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Frutas_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Frutas_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Útiles Escolares")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_ObjetosEscolares_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_ObjetosEscolares_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_ObjetosEscolares_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Profesiones")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Profissoes_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Profissoes_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Profissoes_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Muebles y Electrodomésticos")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Mobilia_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Mobilia_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Mobilia_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Instrumentos Musicales")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Instrumentos_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Instrumentos_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Instrumentos_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Lugares de la Ciudad")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Lugares_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Lugares_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Lugares_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Estados de Ánimo")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Humores_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Humores_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Humores_Avancado.ToList();
                }
            }

            if (categoriaSelecionada == "Estaciones del Año")
            {
                if (dificuldadeSelecionada == 1)
                {
                    filaPerguntas = perguntas_Estacoes_Basico.ToList();
                }

                if (dificuldadeSelecionada == 2)
                {
                    filaPerguntas = perguntas_Estacoes_Intermediario.ToList();
                }

                if (dificuldadeSelecionada == 3)
                {
                    filaPerguntas = perguntas_Estacoes_Avancado.ToList();
                }
            }

            // Each question in the new queue gets its own AudioSource on this GameObject, in place
            // of the one an earlier rebuild gave it.
            foreach (Pergunta p in filaPerguntas)
            {
                if (p.snd_pergunta.source != null)
                {
                    Destroy(p.snd_pergunta.source);
                }
                p.snd_pergunta.source = gameObject.AddComponent<AudioSource>();
                p.snd_pergunta.source.clip = p.snd_pergunta.clip;
                p.snd_pergunta.source.volume = 1;
                p.snd_pergunta.source.pitch = 1;
                p.snd_pergunta.source.loop = p.snd_pergunta.loop;
            }
        }


        // The index is applied to this side's queue as it stands after any rebuild above, so it
        // has to be below filaPerguntas.Count.
        perguntaAtual = filaPerguntas[indexPergunta];
        textoDisplay.text = perguntaAtual.pergunta;
        proxPerguntaBig.SetActive(false); // proxima pergunta BIG
        respondido = false;
        // The question sound plays only on the side whose turn it is: the server for player 0, the
        // client for player 1.
        if (is_server && playerAtual == 0 || !is_server && playerAtual == 1)
        {
            ChamarAudioPergunta();
        }
        // Removing the shown question shifts later entries down, so an index drawn against the
        // queue before this removal points at a different question afterwards.
        filaPerguntas.RemoveAt(indexPergunta);
        Debug.Log("Chamou a pergunta " + indexPergunta + " e agora restam apenas " + filaPerguntas.Count + " perguntas na fila");
    }


    /// <summary>
    /// Stops both answer sounds, the extra sound named by somAcerto, and the sound of the question
    /// on screen. The ?. skips the last call only when snd_pergunta itself is null.
    /// </summary>
    public void PararAudios()
    {
        audioMan.Stop("Som Erro");
        audioMan.Stop("Som Acerto");
        audioMan.Stop(somAcerto);
        perguntaAtual.snd_pergunta?.source.Stop();
    }

    /// <summary>
    /// Plays the AudioSource that the queue-building loops attached to the current question.
    /// </summary>
    public void ChamarAudioPergunta()
    {
        perguntaAtual.snd_pergunta?.source.Play();
    }

    /// <summary>
    /// Adds one point to the player whose turn it is.
    /// </summary>
    public void AtualizarPontuacao()
    {
        playersAtivos[playerAtual].pontuacaoPlayer++;
        playersAtivos[playerAtual].pontuacaoPlayer.ToString();

    }

    /// <summary>
    /// Turn rotation: every active player answers once per round. With 3 players and 5 rounds, a
    /// call with playerAtual 2 and roundAtual 4 ends the match; with playerAtual 2 and roundAtual 1
    /// it goes back to player 0 in round 2; with playerAtual 0 it moves to player 1 in the same
    /// round.
    /// </summary>
    public void PassarRounds()
    {
        if (playerAtual == playersAtivos.Count - 1)
        {
            // Ends as soon as the last player finishes the final round, before roundAtual would
            // reach roundsSelecionados; Free Play never ends this way.
            if (roundAtual == roundsSelecionados - 1 && setup.GetComponent<setupInfo>().modoDeJogo != "Free Play")
            {
                GameObject.Find("Post Game Info").GetComponent<postGameInfo>().playersResutados = playersAtivos;
                GameObject.Find("Post Game Info").GetComponent<postGameInfo>().numeroRoundsTotal = roundsSelecionados;
                GameObject.Find("Post Game Info").GetComponent<postGameInfo>().dificuldade = dificuldadeSelecionada;
                GameObject.Find("Post Game Info").GetComponent<postGameInfo>().modoDeJogo = setup.GetComponent<setupInfo>().modoDeJogo;
                GameObject.Find("Post Game Info").GetComponent<postGameInfo>().categoria = categoriaSelecionada;
                canvasEndGame.SetActive(true);
                Debug.Log("Ends");
                return;
            }
            playerAtual = 0;
            roundAtual++;
            // GameObject.Find only returns active objects, so this relies on the big button being
            // shown, as it is after an answer.
            GameObject.Find("Botao_Proxima_Perrgunta(Big)").SetActive(false);
            // Sounds from the last answer and question are stopped before the next question
            // starts.
            PararAudios();
            ChamarProximaPergunta();
        }

        else if (playerAtual < playersAtivos.Count - 1)
        {
            playerAtual++;
            GameObject.Find("Botao_Proxima_Perrgunta(Big)").SetActive(false);
            PararAudios();
            ChamarProximaPergunta();
        }


    }

    /// <summary>
    /// In the Wifi mode the turn is not advanced here; it sends "&amp;PASSAR_ROUNDS" through the
    /// Cliente_Wifi component on the client object or on the server object, chosen by is_server.
    /// </summary>
    public void PassarRoundsWifi()
    {
        Cliente_Wifi cliente;

        if (!is_server)
        {
            cliente = GameObject.Find("Cliente (Wifi)").GetComponent<Cliente_Wifi>();
        }
        else
        {
            cliente = GameObject.Find("Server (Wifi)").GetComponent<Cliente_Wifi>();
        }

        cliente.Send("&PASSAR_ROUNDS");

    }

    /// <summary>
    /// Runs once per answer, when dlayScore reaches 0. It sets who may press the next-question
    /// button, opens the scoreboard, and records the round's result for the current player.
    /// </summary>
    void ChamarPlacar()
    {
        if (setup.GetComponent<setupInfo>().modoDeJogo == "Competition Wifi")
        {
            // The side whose player just answered gets a non-interactive button (server for player
            // 0, client for player 1), and the other side can press it.
            if (is_server)
            {
                if (playerAtual == 0)
                {
                    GameObject.Find("Botao_Proxima_Perrgunta(Big)").GetComponent<Button>().interactable = false;
                }
                else
                {
                    GameObject.Find("Botao_Proxima_Perrgunta(Big)").GetComponent<Button>().interactable = true;
                }
            }
            else
            {
                if (playerAtual == 1)
                {
                    GameObject.Find("Botao_Proxima_Perrgunta(Big)").GetComponent<Button>().interactable = false;
                }
                else
                {
                    GameObject.Find("Botao_Proxima_Perrgunta(Big)").GetComponent<Button>().interactable = true;
                }

            }
        }

        else
        {
            // Outside the Wifi mode the button always becomes pressable once the scoreboard is
            // called.
            GameObject.Find("Botao_Proxima_Perrgunta(Big)").GetComponent<Button>().interactable = true;
        }

        GameObject.Find("Placar").GetComponent<ativarPlayersPlacar>().ChamarPlacarComDelay(0);
        // The scoreboard entry is found by the 1-based name "Player N", so playerAtual 0 maps to
        // "Player 1".
        scoreAnswerCheck scoreAnswerCheck = GameObject.Find("Player " + (playerAtual + 1)).GetComponent<scoreAnswerCheck>();
        // A miss is passed to ComputarResposta as 1 and stored as 2 in respostas; a hit is passed
        // as 0 and stored as 1. respostas must have more than roundAtual entries for the write to
        // succeed.
        if (!acertou)
        {
            scoreAnswerCheck.ComputarResposta(1, roundAtual);
            playersAtivos[playerAtual].respostas[roundAtual] = 2;
        }
        else
        {
            scoreAnswerCheck.ComputarResposta(0, roundAtual);
            playersAtivos[playerAtual].respostas[roundAtual] = 1;
        }
        // Moves dlayScore from 0 to -1 so FixedUpdate stops calling this method until the next
        // answer sets it again.
        dlayScore--;
    }

    /// <summary>
    /// Handles a wrong answer: plays the error sound, shows the wrong-answer notification, shows
    /// the next-question button and arms the scoreboard delay.
    /// </summary>
    public void ErrarPergunta()
    {
        audioMan.Play("Som Erro");
        notificacoes.Ir();
        notificacoes.transform.GetChild(0).gameObject.SetActive(false);
        notificacoes.transform.GetChild(1).gameObject.SetActive(true);

        proxPerguntaBig.SetActive(true);
        // Disables the button on the side that just answered. is_server is only read from setup in
        // the Wifi mode, so elsewhere the second check applies whenever playerAtual is 1.
        if (is_server && playerAtual == 0)
        {
            proxPerguntaBig.GetComponent<Button>().interactable = false;
        }
        if (!is_server && playerAtual == 1)
        {
            proxPerguntaBig.GetComponent<Button>().interactable = false;
        }
        // 60 * 2 = 120 fixed steps before FixedUpdate calls ChamarPlacar.
        dlayScore = 60*2;
        acertou = false;
        // Setting respondido stops the clock or countdown in Update until the next question is
        // shown.
        respondido = true;

    }

    /// <summary>
    /// Handles a correct answer: plays the given sound, or "Som Acerto" when the name is empty,
    /// scores a point, then does the same notification, button and delay steps as ErrarPergunta.
    /// </summary>
    public void AcertarPergunta(string nomeAudioAcerto)
    {
        if (nomeAudioAcerto != "")
        {
            audioMan.Play(nomeAudioAcerto);
        }

        else
        {
            audioMan.Play("Som Acerto");
        }

        // The point is added before respondido is set, so the score text updated by Update already
        // includes it on the next frame.
        AtualizarPontuacao();
        notificacoes.Ir();
        notificacoes.transform.GetChild(0).gameObject.SetActive(true);
        notificacoes.transform.GetChild(1).gameObject.SetActive(false);
        proxPerguntaBig.SetActive(true);
        if (is_server && playerAtual == 0)
        {
            proxPerguntaBig.GetComponent<Button>().interactable = false;
        }
        if (!is_server && playerAtual == 1)
        {
            proxPerguntaBig.GetComponent<Button>().interactable = false;
        }
        // Same 120-step scoreboard delay as a wrong answer.
        dlayScore = 60*2;
        acertou = true;
        respondido = true;

    }


}
