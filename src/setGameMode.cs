/*
 * Shows the panel matching the game mode stored on the "Setup Info" object when the scene starts.
 */
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using System.Net.Sockets;
using UnityEngine.SceneManagement;

public class setGameMode : MonoBehaviour
{
    public GameObject FreePlay;
    public GameObject Competitive;
    public GameObject Survival;
    public GameObject CompetitiveWifi;
    public GameObject CompetitiveMulti;
    public GameObject SurvivalMulti;
    /// <summary>
    /// Public, but overwritten in Start by the scene lookup.
    /// </summary>
    public GameObject setup;

    private void Start()
    {
        setup = GameObject.Find("Setup Info");
        // Without a Setup Info object no panel is activated.
        if(setup != null)
        {
            string modoJogo = setup.GetComponent<setupInfo>().modoDeJogo;
            // Only the matching panel is activated; the others keep their scene state, and an
            // unmatched mode string activates none.
            switch (modoJogo)
            {
                case "Free Play":
                    FreePlay.SetActive(true);
                    break;
                case "Competition":
                    Competitive.SetActive(true);
                    break;
                case "Competition Wifi":
                    CompetitiveWifi.SetActive(true);
                    break;
                case "Competition Multi":
                    CompetitiveMulti.SetActive(true);
                    break;
                case "Survival":
                    Survival.SetActive(true);
                    break;
                case "Survival Multi":
                    SurvivalMulti.SetActive(true);
                    break;
            }
        }
    }
}
