/*
 * Sets the category on the attached button and shows that category's sprite from icones, chosen by
 * the game manager's category index.
 */
using UnityEngine;
using UnityEngine.UI;

public class changeIcon : MonoBehaviour
{
    public gameplayManager setup;
    public Sprite[] icones;


    void Start()
    {
        print(setup.categoriaSelecionada);
        gameObject.GetComponent<scr_Botao>().MudarCategoria(setup.categoriaSelecionada);

        // Index 10 hides the icon child instead of choosing a sprite.
        if (setup.categoriaIndex == 10)
        {
            gameObject.transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            MudarIcone(setup.categoriaIndex);
        }
    }

    public void MudarIcone(int indexIcone)
    {
        // Indexes outside the array leave the current sprite.
        if (indexIcone < 0 || indexIcone >= icones.Length)
        {
            return;
        }
        gameObject.GetComponentInChildren<Image>().sprite = icones[(indexIcone)];
    }
}
