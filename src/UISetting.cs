/*
 * Settings panel that shows the app version and opens two fixed web pages in an in-app UniWebView
 * sized to this panel.
 */
using UnityEngine;
using DragonBones;
using UnityEngine.UI;

public class UISetting : UIBase
{
    public Text txt_version;
    private UniWebView _webView;
    // Start is called before the first frame update
    protected override void Start()
    {
        txt_version.text = Application.version;
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    public void ShowWeb1()
    {
        Debug.Log("OnBtnWeb1");
        ShowWeb("https://docs.example/legal/terms-of-use.html");
    }
    public void ShowWeb2()
    {
        Debug.Log("OnBtnWeb2");
        ShowWeb("https://docs.example/legal/privacy.html");
    }

    void ShowWeb(string url)
    {
        // Each call creates a new host GameObject and web view, and _webView keeps only the latest
        // one.
        _webView = new GameObject().AddComponent<UniWebView>();

        // Set frame for it
        _webView.ReferenceRectTransform = transform.GetComponent<RectTransform>();
        _webView.Load(url);
        _webView.SetShowToolbar(true, true);
        _webView.Show();
        // Returning true lets the view close, and the field is cleared so it no longer refers to
        // the closed view.
        _webView.OnShouldClose += (view) =>
        {
            _webView = null;
            return true;
        };
    }

    public void CloseSelf()
    {
        UIManager.Get().hide(UIName.UISETTING);
    }
}
