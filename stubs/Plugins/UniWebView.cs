// Stand-in for UniWebView: no page is drawn; it logs the page it loads and shows. The back key
// (Escape) closes it as on Android: OnShouldClose is raised, and when it allows, the view goes.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate bool ShouldCloseDelegate(UniWebView webView);
    public event ShouldCloseDelegate OnShouldClose;

    public RectTransform ReferenceRectTransform { get; set; }

    string url;
    bool toolbar, shown;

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
        shown = true;
        Debug.Log("UniWebView show " + url + (toolbar ? " (toolbar)" : ""));
        return true;
    }

    void Update()
    {
        if (shown && Input.GetKeyUp(KeyCode.Escape) && (OnShouldClose == null || OnShouldClose(this)))
        {
            shown = false;
            Debug.Log("UniWebView closed " + url);
            Destroy(gameObject);
        }
    }
}
