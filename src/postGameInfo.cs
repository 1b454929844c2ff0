/*
 * Carries end-of-match results across scenes: playersInfo holds one player's name, score, rounds,
 * time and answers, and postGameInfo keeps a list of them with the match settings on a persistent
 * object. When the scene with build index 4 loads it opens the results panel for the game mode;
 * when build index 2 loads with voltandoModoJogo set, it opens the panel for that mode and then
 * destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class playersInfo{
    
    public string nomePlayer;
    public int pontuacaoPlayer;
    public int numeroRounds;
    public float tempoPlayer;

    public int[] respostas;
}

public class postGameInfo : MonoBehaviour
{
    public List<playersInfo> playersResutados;
    public int numeroRoundsTotal;
    public string modoDeJogo;
    public string categoria;
    public int dificuldade;

    public bool voltandoModoJogo;
    public static postGameInfo instance;

    void Awake()
    {
        // A newer copy replaces the older one: the existing instance's object is destroyed and
        // this one takes the slot, so the latest object is the one kept.
        if (instance == null){
            instance = this;
        }else{
            Destroy(instance.gameObject);
            instance = this;
        }
        DontDestroyOnLoad(this.gameObject);

    }
    /// <summary>
    /// OnLevelWasLoaded receives the build index of the scene that just loaded.
    /// </summary>
    private void OnLevelWasLoaded(int level) {
        if (level == 4){
            Debug.Log("4");
            // Competition, Survival and Survival Multi use results panel child 0; Competition
            // Multi and Competition Wifi use child 1.
            if(modoDeJogo == "Competition"  || modoDeJogo == "Survival Multi" || modoDeJogo == "Survival"){
                GameObject.Find("Canvas PosGameplay").transform.GetChild(0).gameObject.SetActive(true);
            }
            if(modoDeJogo == "Competition Multi" || modoDeJogo == "Competition Wifi"){
                GameObject.Find("Canvas PosGameplay").transform.GetChild(1).gameObject.SetActive(true);
            }
        }
        
        if(level== 2 && voltandoModoJogo){
            Debug.Log("2");
            // Competition, Survival and Free Play open Paineis child 1, and every other mode opens
            // child 2; child 0 is hidden in both cases.
            if(modoDeJogo=="Competition" || modoDeJogo== "Survival" || modoDeJogo=="Free Play"){
                GameObject.Find("Paineis").transform.GetChild(0).gameObject.SetActive(false);
                GameObject.Find("Paineis").transform.GetChild(1).gameObject.SetActive(true);
            }else{
                GameObject.Find("Paineis").transform.GetChild(0).gameObject.SetActive(false);
                GameObject.Find("Paineis").transform.GetChild(2).gameObject.SetActive(true);
            }

        // The flag reset and self-destruction happen only on this return path, so the object
        // survives loads of build index 4.
        voltandoModoJogo = false;
        Destroy(gameObject);    
        }
    }
}
