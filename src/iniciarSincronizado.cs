/*
 * Counts down on a text label after StartSync is called, then tells the gameplayManager on the
 * Game Manager (Competitive Wifi) object to ask its next question and hides itself.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class iniciarSincronizado : MonoBehaviour
{

    public TMP_Text textoCanvas;

    [SerializeField]
    private float ctdwn = -2;

    [SerializeField]
    private gameplayManager gameman;
    private void Start()
    {
        gameman = GameObject.Find("Game Manager (Competitive Wifi)").GetComponent<gameplayManager>();
    }
    void Update()
    {

        if (ctdwn >=0){
            ctdwn -= 1 * Time.deltaTime;
            textoCanvas.text = "El juego empezará en " + ctdwn.ToString("F0");
        }

        // Checked in the same frame the count drops below zero; the object then disables itself,
        // so this fires once per StartSync.
        if (ctdwn < 0 && ctdwn > -2){
            gameman.respondido = false;
            gameman.ChamarProximaPergunta();
            gameObject.SetActive(false);
        }

    }

    public void StartSync(){
        ctdwn = 3;
    }

}
