/*
 * Fills and shows the scoreboard cards under this object: child 0 first, then one card per player
 * from child 1, with each name written into the card's child 20. In the Gameplay scene names come
 * from the game manager, and the cards stay hidden until ChamarPlacarComDelay shows them,
 * optionally after a delay counted in frames. Elsewhere, results come from postGameInfo, and the
 * cards are filled and shown at once. SumirPlacar hides the same range again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

//¯¯Está no objeto dos cards, tem que ser garantida a ordem de players no gameman¯¯/

public class ativarPlayersPlacar : MonoBehaviour
{
    public gameplayManager gameMan;
    public postGameInfo postGame;

    private int proxPlacar = 1;

    private string activeScene;

    void Start()
    {
        activeScene = SceneManager.GetActiveScene().name;

        if (activeScene == "Gameplay")
        {
            foreach (playersInfo infos in gameMan.playersAtivos)
            {
                GameObject placar = this.transform.GetChild(proxPlacar).gameObject;
                placar.SetActive(true);
                // Card k holds player k-1, so the name is read by that index rather than from the
                // loop variable. The card is active only long enough to set its text.
                placar.transform.GetChild(20).gameObject.GetComponent<TMPro.TMP_Text>().text = gameMan.playersAtivos[proxPlacar - 1].nomePlayer;
                placar.SetActive(false);
                proxPlacar++;
            }
        }
        else
        {
            postGame = GameObject.Find("Post Game Info").GetComponent<postGameInfo>();
            transform.GetChild(0).gameObject.SetActive(true);

            foreach (playersInfo infos in postGame.playersResutados)
            {
                GameObject placar = this.transform.GetChild(proxPlacar).gameObject;
                placar.SetActive(true);
                placar.transform.GetChild(20).gameObject.GetComponent<TMPro.TMP_Text>().text = postGame.playersResutados[proxPlacar-1].nomePlayer;
                // Scores are filled for the same index, and the card stays active.
                transform.GetChild(proxPlacar).GetComponent<scoreAnswerCheck>().PopularPlacar(proxPlacar - 1);
                proxPlacar++;
            }
        }
    }

    public void ChamarPlacarComDelay(int tempoDeDelay)
    {
        // Example: a delay of 2 at targetFrameRate 60 gives 120, so the board is shown 120 frames
        // later. A scaled value of zero or less, for example with a delay of 0, shows it at once.
        tempoDeDelay *= Application.targetFrameRate;
        if (tempoDeDelay > 0)
        {
            StartCoroutine(ContarFramesDoPlacar(tempoDeDelay));
        }
        else
        {
            // Shows child 0 plus one card per active player.
            for (int i = 0; i < gameMan.playersAtivos.Count + 1; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }

    IEnumerator ContarFramesDoPlacar(int frames)
    {
        // Each yield waits one frame, so the count is in frames, not seconds.
        while (frames > 0)
        {
            frames--;
            yield return null;
        }
        ChamarPlacarComDelay(0);
    }

    public void SumirPlacar()
    {

        for (int i = 0; i < (gameMan.playersAtivos.Count + 1); i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
