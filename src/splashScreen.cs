/*
 * Holds a splash image for tempoSplash times 60 physics steps, then fades it out and hides the
 * "Splash Screen" object.
 */
using UnityEngine;
using UnityEngine.UI;

public class splashScreen : MonoBehaviour
{
    public int tempoSplash;
    public bool panel;
    int tempo;
    void Start()
    {
        // Example: tempoSplash 2 gives 120, so 121 steps pass before the fade, then alpha falls
        // 0.05 per step.
        tempo = tempoSplash * 60;       
    }

    void FixedUpdate()
    {
        if(tempo >= 0)
        {
            tempo--;
        }else
        {
            Image sprite = GetComponent<Image>();
            Color _color = sprite.color;
            _color.a -= 0.05f;
            sprite.color = _color;
            // With panel set the image fades but its object stays active.
            if (sprite.color.a <= 0 && panel == false) {
                GameObject.Find("Splash Screen").gameObject.SetActive(false);
            }
        }
    }
}
