/*
 * When enabled, fills its input field with the stored name of player indexInput from Setup Info
 * and hides the fourth and fifth children.
 */
using TMPro;
using UnityEngine;

public class loadName : MonoBehaviour
{
    public int indexInput;
    private void OnEnable() {
        gameObject.GetComponent<TMP_InputField>().text = GameObject.Find("Setup Info").GetComponent<setupInfo>().players[indexInput].nomePlayer;
        transform.GetChild(3).gameObject.SetActive(false);
        transform.GetChild(4).gameObject.SetActive(false);
    }
}
