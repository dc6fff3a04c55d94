// Stand-in for UniWebView: no page is drawn; it logs the page it loads and shows. While shown it
// takes the back key (Escape) from the game, as its window does on Android: OnShouldClose is
// raised, and when it allows, the view goes.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate bool ShouldCloseDelegate(UniWebView webView);
    public event ShouldCloseDelegate OnShouldClose;

    public RectTransform ReferenceRectTransform { get; set; }

    string url;
    bool toolbar;

    public void SetShowToolbar(bool show, bool animated = false, bool onTop = true, bool adjustInset = false)
    {
        toolbar = show;
    }

    public void Load(string url)
    {
        this.url = url;
        Debug.Log("UniWebView load " + url);
    }

    public bool Show()
    {
        Input.backKeyWindows.Add(Back);
        Debug.Log("UniWebView show " + url + (toolbar ? " (toolbar)" : ""));
        return true;
    }

    void Back()
    {
        if (OnShouldClose == null || OnShouldClose(this))
        {
            Input.backKeyWindows.Remove(Back);
            Debug.Log("UniWebView closed " + url);
            Destroy(gameObject);
        }
    }
}
