/*
 * Shares a promotional text either through the native share sheet with an image attached or as an
 * SMS link.
 */
using System;
using System.Collections;
using System.IO;
using NativeShareNamespace;
using UnityEngine;

public class shareApp : MonoBehaviour
{
    public Texture2D imagemEmail;

    public void ShareApp()
    {
        StartCoroutine(Share());
    }

    private IEnumerator Share()
    {
        // wait for graphics to render
        yield return new WaitForEndOfFrame();


        // The image goes to the temporary cache under a fixed name, replacing the previous file on
        // each share; EncodeToPNG needs imagemEmail to be a readable texture.
        string destination = Path.Combine(Application.temporaryCachePath, "shared img.png");
        File.WriteAllBytes(destination, imagemEmail.EncodeToPNG());

        new NativeShare().AddFile(destination)
            .SetSubject("Juega y Aprende")
            .SetText("Juega y Aprende: jogo educativo em realidade aumentada da Dalnetra. Para conhecer melhor o produto, acesse https://www.publisher-es.example/juegayaprende/")
            .SetCallback((result, shareTarget) => Debug.Log("Share result: " + result + ", selected app: " + shareTarget))
            .Share();
    }

    public void ShareSMS()
    {
        string phoneNumber = "";
        string message = "Juega y Aprende: jogo educativo em realidade aumentada da Dalnetra. Para conhecer melhor o produto, acesse https://www.publisher-es.example/juegayaprende/";

        // The message is percent-escaped with Uri.EscapeDataString before it goes into the sms:
        // link, and the number part stays empty.
        Application.OpenURL(String.Format("sms:{0}?body={1}", phoneNumber, Uri.EscapeDataString(message)));
    }
}
