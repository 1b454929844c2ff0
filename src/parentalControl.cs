/*
 * Each time it is enabled, shuffles the answer list and writes each answer's text into the label
 * on the matching button's first child.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class parentalControl : MonoBehaviour
{
    public string url;
    public List<ClasseParentalControl> respostasParentalControl;
    public List<GameObject> botoesRespostas;

    private void OnEnable() {
        
         // Fisher–Yates shuffle: position i swaps with a random index from i to the end; the
         // integer Random.Range excludes its upper bound, so Count is never picked.
         for (int i = 0; i < respostasParentalControl.Count; i++) {
            var temp = respostasParentalControl[i];
            int randomIndex = Random.Range(i, respostasParentalControl.Count);
            respostasParentalControl[i] = respostasParentalControl[randomIndex];
            respostasParentalControl[randomIndex] = temp;
            }
        
        // Answer i goes to button i, so botoesRespostas needs at least as many entries as the
        // answer list.
        for(int i =0; i<respostasParentalControl.Count; i++){
            botoesRespostas[i].transform.GetChild(0).GetComponent<TMP_Text>().text = respostasParentalControl[i].resposta;
        }
        
        
    } 
 
}
