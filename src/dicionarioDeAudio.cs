/*
 * Drives a looping, swipeable picture dictionary through a trigger collider that reads which entry
 * sits under it and shows that entry's name every frame. Entering objects with infoDicionario set
 * the current name, audio and sibling index; objects with swipeLoop wrap the shared swipe scroll
 * position to the opposite end. The next and previous buttons step scroll_pos by one child, and
 * ChamarAudio plays the current entry's sound.
 */
using UnityEngine;
using TMPro;

public class gerenciadorInfoDicionario : MonoBehaviour{
    public string nome;
    public string nomeAudio;
    public float index;
    public GameObject myAudioMan;
    public GameObject conteudoPai;
    public TMP_Text displayNomeAtual;

    public swipe swipeScr;
    private void Update() {
        displayNomeAtual.text = nome;
    }

    void OnTriggerEnter(Collider col) {
        if(col.GetComponent<infoDicionario>() != null) {
            infoDicionario obj = col.GetComponent<infoDicionario>();
            nome = obj.nome;
            nomeAudio = obj.nomeAudio;
            // Stepping uses the position among siblings, not infoDicionario.index.
            index = col.transform.GetSiblingIndex();
        }

        if(col.GetComponent<swipeLoop>() != null) {
            swipeLoop swipeScript = col.GetComponent<swipeLoop>();
            if (swipeScript.esquerda) {
                LooparEsquerda();
            }
            if (swipeScript.direita) {
                LooparDireita();
            }
        }
    }

    public void proxImagem() {
        // Positions are normalized over children minus one: with 5 children, index 1 steps to 2/4
        // = 0.5, and index 4 wraps to 0.
        float stepAmount = conteudoPai.transform.childCount - 1;

        if(index == stepAmount) {
            LooparDireita();
        } else {
            swipeScr.scroll_pos = ((index + 1) / stepAmount);
        }
        swipeScr.loopando = true;
        swipeScr.snapTimer = 60;
    }
    public void antImagem() {
        int stepAmount = conteudoPai.transform.childCount - 1;

        if (index == 0) {
            LooparEsquerda();
        } else {
            swipeScr.scroll_pos = ((index - 1) / stepAmount);
        }
        swipeScr.loopando = true;
        swipeScr.snapTimer = 60;
    }

    void LooparEsquerda() {
        swipeScr.scroll_pos = 1;
        swipeScr.loopando = true;
        swipeScr.snapTimer = 60;
    }

    void LooparDireita() {
        swipeScr.scroll_pos = 0;
        swipeScr.loopando = true;
        swipeScr.snapTimer = 60;
    }

    public void ChamarAudio() {
        myAudioMan.GetComponent<playAudio>().PlayAudio(nomeAudio);
    }
}

public class infoDicionario : MonoBehaviour {
    public string nome;
    public string nomeAudio;
    public int index;

}
