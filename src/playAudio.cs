/*
 * Forwards play, pause and stop requests by clip name to an AudioManager on this object, or to the
 * one named AudioManager (Gameplay Menu) when none is attached.
 */
using UnityEngine;

public class playAudio : MonoBehaviour
{
    private AudioManager audioManager;

    private void Start()
    {
        audioManager = GetComponent<AudioManager>();

        if (audioManager == null)
        {
            audioManager = GameObject.Find("AudioManager (Gameplay Menu)").GetComponent<AudioManager>();
        }
    }

    public void PlayAudio(string nomeAudio)
    {
        // Stopping first makes the clip restart from the beginning even while it is playing.
        audioManager.Stop(nomeAudio);
        audioManager.Play(nomeAudio);
    }

    public void PauseAudio(string nomeAudio)
    {
        audioManager.Pause(nomeAudio);
    }

    public void StopAudio(string nomeAudio)
    {
        audioManager.Stop(nomeAudio);
    }
}
