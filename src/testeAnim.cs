using UnityEngine;
using UnityEngine.Networking;
using TMPro;

public class testeAnim : MonoBehaviour
{
    public bool acerto;


    // Start is called before the first frame update
    void Start()
    {
        // Plays the legacy clip "Acerto" or "Erro" once. The Animation component must hold both
        // clips.
        if (acerto)
        {
            GetComponent<Animation>().Play("Acerto");
        }
        else
        {
            GetComponent<Animation>().Play("Erro");
        }
    }
}
