/*
 * Animates this element's preferred layout height by 10 units per frame, growing toward
 * alturaFinal while indo is set and shrinking back to the height captured in Start otherwise.
 */
using UnityEngine;
using UnityEngine.UI;


public class expandirSmooth : MonoBehaviour
{
    public bool indo;

    LayoutElement layout;
    public float alturaFinal;
    public float alturaInicial;

    private void Start()
    {
        layout = GetComponent<LayoutElement>();
        alturaInicial = layout.preferredHeight;
    }

    private void Update()
    {
        if (indo == true && layout.preferredHeight < alturaFinal)
        {
            // Steps are fixed, so the height can pass the target: from 35 toward 100 it stops at
            // 105.
            layout.preferredHeight += 10;
        }

        if (indo == false && layout.preferredHeight > alturaInicial)
        {
            layout.preferredHeight -= 10;
        }
    }

    public void IrVoltar()
    {
        indo = !indo;
    }

    public void Ir()
    {
        indo = true;
    }

    public void Voltar()
    {
        indo = false;
    }
}
