/*
 * On start, hands the scene name Gameplay to the sibling scr_Botao component's LoadTelaBG.
 */
using UnityEngine;

public class preLoad : MonoBehaviour
{

    void Start()
    {
        GetComponent<scr_Botao>().LoadTelaBG("Gameplay");
    }

}
