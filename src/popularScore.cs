/*
 * On start, fills the results screen with the first player's name, time and score from the
 * persistent Post Game Info object, formatting the score according to the game mode.
 */
using UnityEngine;
using TMPro;

public class popularScore : MonoBehaviour
{
    public TMP_Text nomePlayerDisplay;
    public TMP_Text pontuacaoFinalDisplay;
    public TMP_Text tempoFinalDisplay;
    public postGameInfo postGameInfo;

    private void Start() {
        postGameInfo = GameObject.Find("Post Game Info").GetComponent<postGameInfo>();
        nomePlayerDisplay.text = postGameInfo.playersResutados[0].nomePlayer;

        // Example: 45.6 shows as 46s; 125.7 takes the else branch, is truncated to 125 and shows
        // as 2:05 (125 / 60 = 2, 125 % 60 = 5).
        if(postGameInfo.playersResutados[0].tempoPlayer <= 60 ){//mostrar tempo somente em segundos
            tempoFinalDisplay.text = postGameInfo.playersResutados[0].tempoPlayer.ToString("F0") + "s";
        }else{//mostrar tempo em min nso segundos
        tempoFinalDisplay.text = string.Format("{0}:{1:00}", (int)postGameInfo.playersResutados[0].tempoPlayer / 60, (int)postGameInfo.playersResutados[0].tempoPlayer % 60);    
        }
        
         // Modes other than Competition, Survival and Survival Multi leave pontuacaoFinalDisplay
         // unchanged.
         if(postGameInfo.modoDeJogo == "Competition"){
             pontuacaoFinalDisplay.text = postGameInfo.playersResutados[0].pontuacaoPlayer.ToString() + "/" + postGameInfo.numeroRoundsTotal.ToString();
         }

         if(postGameInfo.modoDeJogo =="Survival" || postGameInfo.modoDeJogo == "Survival Multi"){
            // Survival scores are shown out of a fixed 100 rather than out of numeroRoundsTotal.
            pontuacaoFinalDisplay.text = postGameInfo.playersResutados[0].pontuacaoPlayer.ToString() + "/" + 100.ToString();
         }
    }

}
