/*
 * Judges a card object against the current question each time the card is enabled, then drives the
 * feedback for that answer. Awake and OnEnable both read the mode string from the object named
 * "Setup Info" and pick the matching gameplay manager and notification panel. OnEnable then
 * compares nomeCarta with the answers of the manager's current question. Unless the manager
 * already has respondido set, a match plays the hit animation and sound, updates the score and
 * mode timers, and a miss plays the error feedback and, in the survival modes, opens the end-game
 * canvas and fills the post-game record. In "Competition Wifi" mode the result is only animated
 * locally and sent as a message through the Wifi client.
 */
using UnityEngine;

public class CallAnimations : MonoBehaviour
{

    [Header("Setup")]
    [SerializeField] private bool animUnica = false;

    /// <summary>
    /// Compared by exact string equality with each entry of the current question's respostas; this
    /// alone decides whether the card counts as a right answer.
    /// </summary>
    [SerializeField] private string nomeCarta;
    [SerializeField] private GameObject preFab;
    /// <summary>
    /// Set on the first OnEnable so the prefab is instantiated under this object only once, even if
    /// the object is enabled many times.
    /// </summary>
    [SerializeField] private bool spawned = false;
    public GameObject setup;

    [Header("Game Managers")]
    public GameObject gameMan;
    public GameObject managerFreePlay;
    public GameObject managerCompetition;
    public GameObject managerCompetitionWifi;
    public GameObject managerCompetitionMulti;
    public GameObject managerSurvival;
    public GameObject managerSurvivalMulti;

    [Header("Notificacoes")]
    public expandirSmooth notificacoes;
    public GameObject notFreePlay;
    public GameObject notCompetition;
    public GameObject notCompetitionWifi;
    public GameObject notCompetitionMulti;
    public GameObject notSurvival;
    public GameObject notSurvivalMulti;

    [Header("Audio")]
    public AudioManager audioMan;
    /// <summary>
    /// Optional custom hit sound; when empty, the generic "Som Acerto" plays instead, and in Wifi
    /// mode the name is appended to the ACERTOU message.
    /// </summary>
    public string nomeAudioAcerto;

    [Header("Debug")]
    public int Correto = 2;                     //  0  == Errou   1  ==  Acertou 
    public int dlayScore = -1;


    private scoreAnswerCheck placarScore;
    private Animation anim;
    private bool acertou;

    /// <summary>
    /// Resolves the manager and notification panel early; unlike OnEnable it does not check that
    /// "Setup Info" exists, and if the mode matches none of the six names both fields keep their
    /// inspector values.
    /// </summary>
    private void Awake() {

        setup = GameObject.Find("Setup Info");

        if (setup.GetComponent<setupInfo>().modoDeJogo == "Free Play") {
            gameMan = managerFreePlay;
            notificacoes = notFreePlay.GetComponent<expandirSmooth>();
        }
        if (setup.GetComponent<setupInfo>().modoDeJogo == "Competition") {
            gameMan = managerCompetition;
            notificacoes = notCompetition.GetComponent<expandirSmooth>();
        }
        if (setup.GetComponent<setupInfo>().modoDeJogo == "Survival") {
            gameMan = managerSurvival;
            notificacoes = notSurvival.GetComponent<expandirSmooth>();
        }
        if (setup.GetComponent<setupInfo>().modoDeJogo == "Competition Wifi") {
            gameMan = managerCompetitionWifi;
            notificacoes = notCompetitionWifi.GetComponent<expandirSmooth>();
        }
        if (setup.GetComponent<setupInfo>().modoDeJogo == "Competition Multi") {
            gameMan = managerCompetitionMulti;
            notificacoes = notCompetitionMulti.GetComponent<expandirSmooth>();
        }
        if (setup.GetComponent<setupInfo>().modoDeJogo == "Survival Multi") {
            gameMan = managerSurvivalMulti;
            notificacoes = notSurvivalMulti.GetComponent<expandirSmooth>();
        }
    }

    private void OnEnable() {
        // First enable only: the card visual comes from the prefab, and anim is taken from the new
        // children, so anim stays null when animUnica is true.
        if (spawned == false) {
            spawned = true;
            GameObject go = Instantiate(preFab, this.gameObject.transform);
            if (animUnica == false) {
                anim = GetComponentInChildren<Animation>();
            }
        }

        // The mode is read again on every enable, so a mode set after Awake is picked up; when the
        // setup object is absent the reselection is skipped and the earlier choice stays.
        setup = GameObject.Find("Setup Info");


        if (setup != null) {
            if (setup.GetComponent<setupInfo>().modoDeJogo == "Free Play") {
                gameMan = managerFreePlay;
                notificacoes = notFreePlay.GetComponent<expandirSmooth>();
            }
            if (setup.GetComponent<setupInfo>().modoDeJogo == "Competition") {
                gameMan = managerCompetition;
                notificacoes = notCompetition.GetComponent<expandirSmooth>();
            }
            if (setup.GetComponent<setupInfo>().modoDeJogo == "Survival") {
                gameMan = managerSurvival;
                notificacoes = notSurvival.GetComponent<expandirSmooth>();
            }
            if (setup.GetComponent<setupInfo>().modoDeJogo == "Competition Wifi") {
                gameMan = managerCompetitionWifi;
                notificacoes = notCompetitionWifi.GetComponent<expandirSmooth>();
            }
            if (setup.GetComponent<setupInfo>().modoDeJogo == "Competition Multi") {
                gameMan = managerCompetitionMulti;
                notificacoes = notCompetitionMulti.GetComponent<expandirSmooth>();
            }
            if (setup.GetComponent<setupInfo>().modoDeJogo == "Survival Multi") {
                gameMan = managerSurvivalMulti;
                notificacoes = notSurvivalMulti.GetComponent<expandirSmooth>();
            }
        }

        // respondido works as a per-question lock: once any card has resolved the question,
        // further cards enabled during the same question do nothing.
        if (gameMan.GetComponent<gameplayManager>().respondido == false) {
            // The loop stops at the first match with Correto 1; otherwise every pass writes 0.
            // With an empty respostas array the body never runs and Correto keeps its previous
            // value, e.g. 2, so no branch below fires.
            for (int i = 0; i < gameMan.GetComponent<gameplayManager>().perguntaAtual.respostas.Length; i++) {
                if (gameMan.GetComponent<gameplayManager>().perguntaAtual.respostas[i].ToString() == nomeCarta) {
                    Correto = 1;
                    break;
                } else {
                    Correto = 0;
                }
            }

            if (setup.GetComponent<setupInfo>().modoDeJogo != "Competition Wifi") {
                if (Correto == 0) {
                    if (animUnica == false) {
                        anim.Play("Erro");
                    }

                    // Wrong answer: error sound, notification opened with its error child shown,
                    // next-question button exposed and the question locked.
                    audioMan.Play("Som Erro");
                    notificacoes.Ir();
                    notificacoes.gameObject.transform.GetChild(1).gameObject.SetActive(true);
                    notificacoes.gameObject.transform.GetChild(0).gameObject.SetActive(false);
                    gameMan.GetComponent<gameplayManager>().proxPerguntaBig.SetActive(true);
                    gameMan.GetComponent<gameplayManager>().respondido = true;

                    // The post-game record is looked up by object name and must exist in the scene
                    // whenever a miss is handled here.
                    postGameInfo gmScript = GameObject.Find("Post Game Info").GetComponent<postGameInfo>();

                    if (setup.GetComponent<setupInfo>().modoDeJogo == "Survival") {
                        // Adds the time spent in this round to the current player, e.g.
                        // duracaoRounds 30 and ctdwn 12 add 18.
                        gameMan.GetComponent<gameplayManager>().playersAtivos[gameMan.GetComponent<gameplayManager>().playerAtual].tempoPlayer += gameMan.GetComponent<gameplayManager>().duracaoRounds - gameMan.GetComponent<gameplayManager>().ctdwn;

                        // In Survival a single miss ends the game: the end canvas is shown and the
                        // post-game record receives the mode, players, category, round count and
                        // difficulty.
                        gameMan.GetComponent<gameplayManager>().canvasEndGame.gameObject.SetActive(true);
                        gmScript.modoDeJogo = setup.GetComponent<setupInfo>().modoDeJogo;
                        gmScript.playersResutados = gameMan.GetComponent<gameplayManager>().playersAtivos;
                        gmScript.categoria = gameMan.GetComponent<gameplayManager>().categoriaSelecionada;
                        gmScript.numeroRoundsTotal = gameMan.GetComponent<gameplayManager>().roundsSelecionados;
                        gmScript.dificuldade = gameMan.GetComponent<gameplayManager>().dificuldadeSelecionada;

                    } else if (setup.GetComponent<setupInfo>().modoDeJogo == "Survival Multi") {
                        // Survival Multi repeats the same time credit and end-of-game bookkeeping
                        // as Survival.
                        gameMan.GetComponent<gameplayManager>().playersAtivos[gameMan.GetComponent<gameplayManager>().playerAtual].tempoPlayer += gameMan.GetComponent<gameplayManager>().duracaoRounds - gameMan.GetComponent<gameplayManager>().ctdwn;

                        gameMan.GetComponent<gameplayManager>().canvasEndGame.gameObject.SetActive(true);
                        gmScript.modoDeJogo = setup.GetComponent<setupInfo>().modoDeJogo;
                        gmScript.playersResutados = gameMan.GetComponent<gameplayManager>().playersAtivos;
                        gmScript.categoria = gameMan.GetComponent<gameplayManager>().categoriaSelecionada;
                        gmScript.numeroRoundsTotal = gameMan.GetComponent<gameplayManager>().roundsSelecionados;
                        gmScript.dificuldade = gameMan.GetComponent<gameplayManager>().dificuldadeSelecionada;

                    } else if (setup.GetComponent<setupInfo>().modoDeJogo == "Competition Wifi") {
                        gameMan.GetComponent<gameplayManager>().dlayScore = 120;
                        gameMan.GetComponent<gameplayManager>().acertou = false;

                    } else if (setup.GetComponent<setupInfo>().modoDeJogo == "Competition Multi") {
                        // For Competition Multi the manager gets dlayScore 120 and acertou false
                        // to record the miss.
                        gameMan.GetComponent<gameplayManager>().dlayScore = 120;
                        gameMan.GetComponent<gameplayManager>().acertou = false;

                    }
                }

                if (Correto == 1) {
                    if (animUnica == false) {
                        anim.Play("Acerto");
                    }

                    if (nomeAudioAcerto != "") {
                        audioMan.Play(nomeAudioAcerto);
                        gameMan.GetComponent<gameplayManager>().somAcerto = nomeAudioAcerto;
                    } else {
                        audioMan.Play("Som Acerto");
                    }

                    // The score is updated before the notification opens, in every mode except
                    // Competition Wifi.
                    gameMan.GetComponent<gameplayManager>().AtualizarPontuacao();
                    notificacoes.Ir();
                    notificacoes.gameObject.transform.GetChild(0).gameObject.SetActive(true);
                    notificacoes.gameObject.transform.GetChild(1).gameObject.SetActive(false);

                    if (setup.GetComponent<setupInfo>().modoDeJogo == "Survival") {
                        gameMan.GetComponent<gameplayManager>().playersAtivos[gameMan.GetComponent<gameplayManager>().playerAtual].tempoPlayer += gameMan.GetComponent<gameplayManager>().duracaoRounds - gameMan.GetComponent<gameplayManager>().ctdwn;
                        // A right answer in survival first credits the elapsed time to the player,
                        // then refills the countdown to the full round length.
                        gameMan.GetComponent<gameplayManager>().ctdwn = gameMan.GetComponent<gameplayManager>().duracaoRounds;

                    } else if (setup.GetComponent<setupInfo>().modoDeJogo == "Survival Multi") {
                        gameMan.GetComponent<gameplayManager>().playersAtivos[gameMan.GetComponent<gameplayManager>().playerAtual].tempoPlayer += gameMan.GetComponent<gameplayManager>().duracaoRounds - gameMan.GetComponent<gameplayManager>().ctdwn;
                        gameMan.GetComponent<gameplayManager>().ctdwn = gameMan.GetComponent<gameplayManager>().duracaoRounds;

                    } else if (setup.GetComponent<setupInfo>().modoDeJogo == "Competition Wifi") {
                        gameMan.GetComponent<gameplayManager>().dlayScore = 120;
                        gameMan.GetComponent<gameplayManager>().acertou = true;

                    } else if (setup.GetComponent<setupInfo>().modoDeJogo == "Competition Multi") {
                        gameMan.GetComponent<gameplayManager>().dlayScore = 120;
                        // Competition Multi records the hit through acertou, with dlayScore set to
                        // 120 as for a miss.
                        gameMan.GetComponent<gameplayManager>().acertou = true;

                    }
                    Correto = 2;
                    // The next-question button and the lock are applied only after all
                    // mode-specific updates.
                    gameMan.GetComponent<gameplayManager>().proxPerguntaBig.SetActive(true);
                    gameMan.GetComponent<gameplayManager>().respondido = true;
                }

            } else if (setup.GetComponent<setupInfo>().modoDeJogo == "Competition Wifi") {
                // In Wifi mode the card only animates and reports; no score, sound, notification
                // or respondido change happens in this branch.
                if (Correto == 0) {
                    if (animUnica == false) {
                        anim.Play("Erro");

                    }
                    Correto = 2;

                    Cliente_Wifi cliente;
                    // The sender is found by object name: the server side uses "Server (Wifi)",
                    // the other side "Cliente (Wifi)", both carrying a Cliente_Wifi component.
                    if (gameMan.GetComponent<gameplayManager>().is_server) {
                        cliente = GameObject.Find("Server (Wifi)").GetComponent<Cliente_Wifi>();
                    } else {
                        cliente = GameObject.Find("Cliente (Wifi)").GetComponent<Cliente_Wifi>();
                    }
                    // The miss message is the ampersand-prefixed word ERROU with no payload.
                    cliente.Send("&ERROU");
                }

                if (Correto == 1) {
                    if (animUnica == false) {
                        anim.Play("Acerto");
                    }
                    Correto = 2;
                    Cliente_Wifi cliente;
                    if (gameMan.GetComponent<gameplayManager>().is_server) {
                        cliente = GameObject.Find("Server (Wifi)").GetComponent<Cliente_Wifi>();
                    } else {
                        cliente = GameObject.Find("Cliente (Wifi)").GetComponent<Cliente_Wifi>();
                    }
                    // The hit message carries the custom sound name after a pipe; with no custom
                    // sound it ends right after the pipe.
                    cliente.Send("&ACERTOU|" + nomeAudioAcerto);

                }
            }
        }
    }

    /// <summary>
    /// Stops the sound named "Acerto" whenever the card is disabled, a different name from the "Som
    /// Acerto" played on a hit.
    /// </summary>
    private void OnDisable() {
        audioMan.Stop("Acerto");
    }
}
