using UnityEngine;
using UnityEngine.UI;

public class scoreAnswerCheck : MonoBehaviour
{
    public Sprite[] icones;

    /// <summary>
    /// Here acertou indexes icones directly and roundAtual picks the child, so both must be in
    /// range.
    /// </summary>
    public void ComputarResposta(int acertou, int roundAtual)
    {
        //Obtem a sprite da barra do score
        //https://answers.unity.com/questions/1055975/get-child-by-name.html
        transform.GetChild(roundAtual).GetComponent<Image>().sprite = icones[acertou];
    }

    //É nutella demais, derrete e melequenta tudo, mas veja só, a cena precisa pegar as informações de alguém
    public void PopularPlacar(int qualPlayer)
    {
        postGameInfo post;
        post = GameObject.Find("Post Game Info").GetComponent<postGameInfo>();

        //preenche a quantidade de espaços do placar, menos uma por causa do espaço de segundos
        for (int i = 0; i < transform.childCount - 1; i++)
        {
            // A stored 0 leaves the slot as it is. Other values are icon indices plus one, so 1
            // selects icones[0].
            if(post.playersResutados[qualPlayer].respostas[i] != 0)
            transform.GetChild(i).GetComponent<Image>().sprite = icones[(post.playersResutados[qualPlayer].respostas[i]) - 1];
        }
    }
}
