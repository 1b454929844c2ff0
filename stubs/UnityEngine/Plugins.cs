// Stand-ins for the UniWebView plug-in (a web view) and the NativeShare plug-in (the system share
// sheet): not the plug-ins. They print and remember (Host.Shown) what they would show or share.
using System;
using System.Collections.Generic;
using NativeShareNamespace;
using UnityEngine;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public class UniWebView : Behaviour
{
    public RectTransform ReferenceRectTransform { get; set; }
    public string url { get; private set; }
    public bool visible { get; private set; }

    public void Load(string url)
    {
        this.url = url;
        Host.Note("web view loads " + url);
    }

    public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        visible = true;
        Host.Note("web view shown: " + url);
        // The completion handler runs at once and fade, edge and duration are ignored, unlike the
        // plug-in, which calls it when the transition ends.
        completionHandler?.Invoke();
        return true;
    }

    public bool Hide(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        visible = false;
        Host.Note("web view hidden");
        completionHandler?.Invoke();
        return true;
    }

    /// <summary>
    /// Empty in this stub, unlike the plug-in, which shows or hides its toolbar.
    /// </summary>
    public void SetShowToolbar(bool show, bool animated = false, bool onTop = true, bool adjustInset = false) { }

    public void Stop() { Host.Note("web view stopped"); }
}

namespace NativeShareNamespace
{
    public enum ShareResult { Unknown, Shared, NotShared }
}

public class NativeShare
{
    public delegate void ShareResultCallback(ShareResult result, string shareTarget);

    readonly List<string> files = new List<string>();
    string subject = "", text = "";
    ShareResultCallback callback;

    public NativeShare AddFile(string filePath, string mime = null) { files.Add(filePath); return this; }
    public NativeShare SetSubject(string subject) { this.subject = subject; return this; }
    public NativeShare SetText(string text) { this.text = text; return this; }
    public NativeShare SetCallback(ShareResultCallback callback) { this.callback = callback; return this; }

    /// <summary>The share sheet: nobody picks an app here, so the result is Unknown.</summary>
    public void Share()
    {
        Host.Note("share sheet: files [" + string.Join(", ", files) + "] subject \"" + subject + "\" text \"" + text + "\"");
        callback?.Invoke(ShareResult.Unknown, null);
    }
}
