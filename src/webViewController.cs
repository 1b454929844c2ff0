/*
 * Opens a UniWebView fitted to RecTransform by sliding it in from the bottom, and closes it by
 * sliding it out and hiding its panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class webViewController : MonoBehaviour
{
    public GameObject painelWebView;
    public UniWebView webView;
    public RectTransform RecTransform;

    public void StartWebView(string url)
    {
        webView.ReferenceRectTransform = RecTransform;
        webView.Load(url);
        webView.Show(true, UniWebViewTransitionEdge.Bottom, 0.5f, null);
        // Hides the web view's toolbar.
        webView.SetShowToolbar(false, false, true, false);
    }

    public void StopWebView()
    {
        webView.Stop();
        webView.Hide(true, UniWebViewTransitionEdge.Bottom, 0.35f, null);
        painelWebView.SetActive(false);
        
    }
}
