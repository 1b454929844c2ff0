using UnityEngine;
using UnityEngine.UI;

// Carrossel do dicionario: gerenciadorInfoDicionario escolhe scroll_pos e snapTimer, e aqui a
// barra anda ate la, um passo por frame.
public class swipe : MonoBehaviour {
    public Scrollbar scrollbar;
    public float scroll_pos;
    public bool loopando;
    public int snapTimer;

    void Update() {
        if (snapTimer > 0) {
            // Each frame covers an equal share of what is left, so the bar reaches scroll_pos on
            // the last tick.
            scrollbar.value += (scroll_pos - scrollbar.value) / snapTimer;
            snapTimer--;
            if (snapTimer == 0) {
                loopando = false;
            }
        }
    }
}
