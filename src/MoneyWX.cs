/*
 * Drives WeChat login and binding through the Android bridge. CheckAndShowWXLogin asks for a login
 * when the saved wxCode is empty. ShowWXLogin starts it and blocks repeats while a reply is
 * pending. The Android side answers through GetWxCodeCallBack, which stores the code and sends it
 * to the server. OnBindUserCallBack then keeps the returned login data or clears the code. A
 * single lazily created instance holds the pending flag.
 */
using Newtonsoft.Json;
using UnityEngine;

public class MoneyWX
{
    private static MoneyWX _init;

    /// <summary>
    /// 防止微信未操作未回来时重复
    /// </summary>
    bool _wxWaiting = false;

    public static MoneyWX Get()
    {
        if (_init == null)
        {
            _init = new MoneyWX();
        }
        return _init;
    }

    public bool CheckAndShowWXLogin()
    {
        // In the editor there is no Android side, so login counts as done.
        if (Application.isEditor)
        {
            return true;
        }
        if (GameGlobal.Get().PRecordManager.GetPlayerData().wxCode == "")
        {
            ShowWXLogin();
            return false;
        }
        else
        {
            return true;
        }

    }

    public void ShowWXLogin()
    {
        // Set only after the bridge returns "SUCCESS"; every path of GetWxCodeCallBack clears it
        // through BackToGame.
        if (_wxWaiting)
        {
            return;
        }
        string ret = SendOrder2Android.Get().WxLogin();
        if (ret == "SUCCESS")
        {
            _wxWaiting = true;
        }
        else
        {
            // Any other reply, including the empty string returned off Android, is shown to the
            // player as a toast.
            FPSCommon.Get().Toast(ret);
        }
    }

    public void BackToGame()
    {
        _wxWaiting = false;
        UIManager.Get().hide(UIName.UIMask);
    }

    public void GetWxCodeCallBack(string wxId)
    {
        Debug.Log("unity GetWxCodeCallBack " + wxId);
        if (!string.IsNullOrEmpty(wxId))
        {
            // Replies are expected as "status^payload": status "1" carries the code, and any other
            // status carries a message to show. Null, empty, or any other shape falls to the
            // generic failure toast.
            string[] arr = wxId.Split('^');
            if (arr.Length == 2)
            {
                if (arr[0] == "1")
                {
                    string code = arr[1];
                    Debug.Log("alvivo 正常获取微信code" + code);
                    // Stored before the bind request goes out.
                    GameGlobal.Get().PRecordManager.GetPlayerData().wxCode = code;
                    BackToGame();
                    MoneyHttp.Get().BingUser(code, MoneyGames.Get().customerUserId, MoneyGames.Get().loginData.token, OnBindUserCallBack);
                }
                else
                {
                    FPSCommon.Get().Toast(arr[1]);
                    BackToGame();
                }
                return;
            }
        }
        FPSCommon.Get().Toast("微信绑定失败");
        BackToGame();
    }

    private void OnBindUserCallBack(MoneyHttp.ResponseLoginData data)
    {
        // A null response means the bind failed: loginData keeps its old value and the code stored
        // before the reply goes, so the next cash-out asks for the login again.
        if (data != null)
        {
            Debug.Log("alvivo 微信授权绑定成功 " + JsonConvert.SerializeObject(data));
            MoneyGames.Get().loginData = data;
            MoneyEvent.Get().RefreshWxInfo();
        }
        else
        {
            Debug.LogError("alvivo 微信授权绑定失败" );
            GameGlobal.Get().PRecordManager.GetPlayerData().wxCode = "";
            FPSCommon.Get().Toast("alvivo 微信授权绑定失败");
        }
    }
}
