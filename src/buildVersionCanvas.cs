/*
 * Keeps a single canvas alive across scene loads; a later copy destroys the earlier one and
 * replaces it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class buildVersionCanvas : MonoBehaviour {

	public static buildVersionCanvas instance;
    void Start() {
        if (instance != null) {
            // The old object is removed, not the new one.
            Destroy (instance.gameObject);
            instance = this;
        }

        if (instance == null) {
            instance = this;
        }

        DontDestroyOnLoad (gameObject);
    }
}
