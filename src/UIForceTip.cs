/*
 * Gate shown before play: two methods open a page in a UniWebView laid over this panel, OnBtnNext
 * sets forceTip in the game data and closes, and OnBtnQuit exits the app; both send a custom event
 * through MoneyTD first.
 */
using UnityEngine;

public class UIForceTip : UIBase {
    private UniWebView _webView;
    protected override void Start() {
    }

    protected override void OnDestroy() {
        base.OnDestroy();
    }

    public void ShowWeb1() {
        Debug.Log("OnBtnWeb1");
        ShowWeb("https://cdn.app.example/terms-of-use.html");
    }

    public void ShowWeb2() {
        Debug.Log("OnBtnWeb2");
        ShowWeb("https://cdn.app.example/privacy.html");
    }

    public void OnBtnNext() {
        MoneyTD.Get().SendDataCustom("privacy_OK");
        // UILoading waits for this flag, so until it is set loading never completes.
        GameGlobal.Get().PRecordManager.GetGameData().forceTip = true;
        CloseSelf();
    }

    public void OnBtnQuit() {
        MoneyTD.Get().SendDataCustom("privacy_Quit");
        Application.Quit();
    }

    private void CloseSelf() {
        UIManager.Get().hide(UIName.UIFORCETIP);
    }

    private void ShowWeb(string url) {
        _webView = new GameObject().AddComponent<UniWebView>();
        _webView.SetShowToolbar(true, false, true, true);
        _webView.ReferenceRectTransform = this.transform.GetComponent<RectTransform>();
        _webView.Load(url);
        _webView.SetShowToolbar(true, true, false, false);
        _webView.Show();
        // Returning true lets the view close, and the field is cleared so the next link creates a
        // fresh view.
        _webView.OnShouldClose += (view) => {
            _webView = null;
            return true;
        };
    }
}
