/*
 * Talks to the game's HTTP server through BestHTTP for login, account binding, cash withdrawal,
 * level-up and video reports, and the upload and download of saved records. Each public Send
 * method stores its caller's callback in a field, serializes a small request class to JSON with
 * Newtonsoft and hands it to one of the private Send helpers. The BestHTTP callback later parses
 * the reply and invokes the stored callback. Outside debug mode, MoneyCrypto AES-encrypts request
 * bodies and decrypts replies before they are parsed. Replies share the ResponseData envelope of
 * code, message and data, and the handlers that check for success require code 0 and message "OK".
 */
using System;
using System.Text;
using BestHTTP;
using Newtonsoft.Json;
using UnityEngine;

public class MoneyHttp
{
    static MoneyHttp _init;
    public static MoneyHttp Get()
    {
        if (_init == null)
        {
            _init = new MoneyHttp();
            // The debug check runs only when the instance is first created. After that, ServerURL
            // keeps whichever address was chosen, and every request reads this static field.
            if (!GameGlobal.Get().debug)
            {
                ServerURL = ServerURL_Release;
            }

        }
        return _init;
    }

    /// <summary>
    /// When the MONEY_SERVER_URL environment variable is set, both addresses come from it, so the
    /// debug switch then changes nothing; only the fallbacks differ.
    /// </summary>
    static string ServerURL = Environment.GetEnvironmentVariable("MONEY_SERVER_URL") ?? "http://test-server.dev.example";
    static string ServerURL_Release = Environment.GetEnvironmentVariable("MONEY_SERVER_URL") ?? "https://game-service.example";

    static readonly string Order_login = "/user/login";
    static readonly string Order_levelup = "/action/level_up";
    static readonly string Order_video = "/action/watch_video";

    /// <summary>
    /// Saving and loading share one path: uploads POST to it and LoadUserData GETs it.
    /// </summary>
    static readonly string Order_saveData = "/user_status";
    static readonly string Order_LoadData = "/user_status";

    static readonly string Order_BindUser = "/user/bind";
    static readonly string Order_Cash = "/wallet/cash";

    /// <summary>
    /// Only one pending callback is kept for both login calls. A second SendLogin or SendWxLogin
    /// before the first reply replaces it, and the earlier reply then goes to the newer callback.
    /// </summary>
    private Action<ResponseLoginData> _OnLoginCallBack;

    public class LoginInfoData
    {
        public string wechat_code;
        public string customer_user_id;

        public LoginInfoData(string _wechat_code,string _customer_user_id)
        {
            wechat_code = _wechat_code;
            customer_user_id = _customer_user_id;
        }
    }

    public class SendLoginInfoData
    {
        public int login_type;
        public LoginInfoData login_info;

        /// <summary>
        /// For a customer-id login, SendLogin passes type 0 and wechat code "0". For example, id
        /// "abc" serializes to
        /// {"login_type":0,"login_info":{"wechat_code":"0","customer_user_id":"abc"}}.
        /// </summary>
        public SendLoginInfoData(int _login_type,string _wechat_code, string _customer_user_id)
        {
            login_type = _login_type;
            login_info = new LoginInfoData(_wechat_code,_customer_user_id);
        } 

        public string ToJsonStr()
        {

            return JsonConvert.SerializeObject(this);
        }
    }
    public class SendBindData
    {
        public int bind_type;
        public LoginInfoData bind_info;

        public SendBindData(int _bind_type, string _wechat_code, string _customer_user_id)
        {
            bind_type = _bind_type;
            bind_info = new LoginInfoData(_wechat_code, _customer_user_id);
        }

        public string ToJsonStr()
        {

            return JsonConvert.SerializeObject(this);
        }
    }

    public class SendCashData
    {
        public float cash_num;
        public string task_name;

        public SendCashData(float _cash_num, string _task_name)
        {
            cash_num = _cash_num;
            task_name = _task_name;
        }

        public string ToJsonStr()
        {

            return JsonConvert.SerializeObject(this);
        }
    }

    /// <summary>
    /// 登录
    /// </summary>
    public void SendLogin(string customerId, Action<ResponseLoginData> callback)
    {
        _OnLoginCallBack = callback;
        string jsonStr = new SendLoginInfoData(0, "0", customerId).ToJsonStr();
        SendPostWithRawData(ServerURL, Order_login, jsonStr, OnRequestLoginFinished);
    }
    /// <summary>
    /// 微信登录
    /// </summary>
    public void SendWxLogin(string wxcode, string customerId, Action<ResponseLoginData> callback)
    {
        _OnLoginCallBack = callback;
        string jsonStr = new SendLoginInfoData(1, wxcode, customerId).ToJsonStr();
        SendPostWithRawData(ServerURL, Order_login, jsonStr, OnRequestLoginFinished);
    }

    private Action<ResponseLoginData> _OnBindUserCallBack;
    /// <summary>
    /// 绑定微信登录
    /// </summary>
    public void BingUser(string wxcode, string customerId, string token, Action<ResponseLoginData> callback)
    {
        _OnBindUserCallBack = callback;
        string jsonStr = new SendBindData(1, wxcode, customerId).ToJsonStr();
        // Unlike login, binding sends the session token in the X-User-Token header along with the
        // body.
        SendPost(ServerURL, Order_BindUser, "X-User-Token", token, jsonStr, OnRequestBingUser);
    }

    private Action<bool> _OnSendTiXian;
    public void SendTiXian(float money,string taskName, string token, Action<bool> callback)
    {
        _OnSendTiXian = callback;
        string jsonStr = new SendCashData(money,taskName).ToJsonStr();
        // The mask shown here is hidden in OnRequestCash after the reply has been handled, even
        // when parsing fails or no reply came (the callback then gets false).
        UIManager.Get().show(UIName.UIMask);
        SendPost(ServerURL, Order_Cash, "X-User-Token", token, jsonStr, OnRequestCash);
    }


    /// <summary>
    /// Used only for login: it sends a body and adds no header.
    /// </summary>
    private void SendPostWithRawData(string url, string order, string jsonStr, OnRequestFinishedDelegate callback)
    {
        string sendData = jsonStr;
        if (!GameGlobal.Get().debug)
        {
            sendData = MoneyCrypto.AesEncrypt(jsonStr,"");
        }

        HTTPRequest request = new HTTPRequest(new Uri(url + order), HTTPMethods.Post, callback);
        request.RawData = System.Text.Encoding.UTF8.GetBytes(sendData);
        request.Send();
    }

    /// <summary>
    /// Sends a POST with the header and no body at all. The level-up and video reports use it
    /// because they carry only the token.
    /// </summary>
    private void SendPostWithHeader(string url,string order,string headerName, string headerValue,OnRequestFinishedDelegate callback)
    {
        HTTPRequest request = new HTTPRequest(new Uri(url+order), HTTPMethods.Post, callback);
        request.AddHeader(headerName,headerValue);
        request.Send();
    }

    /// <summary>
    /// The body is attached only when jsonStr is non-empty, so a call without JSON posts no body
    /// even outside debug mode, and the header is skipped when its name is empty. The plain JSON is
    /// logged first, then the encrypted text.
    /// </summary>
    private void SendPost(string url, string order, string headerName = "", string headerValue = "",string jsonStr = "", OnRequestFinishedDelegate callback = null)
    {
        string sendData = jsonStr;
        Debug.Log("SendPost " + order + " "+ sendData);
        if (!GameGlobal.Get().debug)
        {
            sendData = MoneyCrypto.AesEncrypt(jsonStr,"");
            Debug.Log("SendPost " + order + " " + sendData);
        }

        HTTPRequest request = new HTTPRequest(new Uri(url + order), HTTPMethods.Post, callback);
        if (headerName != "")
        {
            request.AddHeader(headerName, headerValue);
        }
        if (jsonStr != "")
        {
            request.RawData = System.Text.Encoding.UTF8.GetBytes(sendData);
        }
        request.Send();
    }

    /// <summary>
    /// GET requests carry no body, so only the optional header is set; LoadUserData passes the
    /// token here.
    /// </summary>
    private void SendGet(string url,string order,string headerName = "",string headerValue = "",OnRequestFinishedDelegate callback = null)
    {
        HTTPRequest request = new HTTPRequest(new Uri(url + order), HTTPMethods.Get, callback);
        if (headerName != "")
        {
            request.AddHeader(headerName, headerValue);
        }
        request.Send();
    }

    private void OnRequestLoginFinished(HTTPRequest request, HTTPResponse response)
    {
        Debug.Log("Request Login Finished! Text received: " + response.DataAsText);

        try
        {
            string _data = response.DataAsText;

            if (!GameGlobal.Get().debug)
            {

                _data = MoneyCrypto.AesDecrypt(response.DataAsText,"");
            }

            // Parsing runs in two passes. The envelope's data member arrives as a generic JSON
            // object, its ToString turns it back into JSON text, and that text is read into
            // ResponseLoginData. The code and message are not examined here.
            ResponseData responseData = JsonConvert.DeserializeObject<ResponseData>(_data);

            ResponseLoginData loginData = JsonConvert.DeserializeObject<ResponseLoginData>(responseData.data.ToString());
            Debug.Log("Request Login token received");
            _OnLoginCallBack(loginData);
        }
        catch (Exception)
        {

            Debug.LogError("Request Login failed");
            throw;
        }
    }

    private Action<bool> _OnLevelUpCallBack;
    public void SendActionLevelUp(Action<bool> callBack)
    {
        _OnLevelUpCallBack = callBack;
        // The token is read from MoneyGames' loginData at the moment of the call.
        SendPostWithHeader(ServerURL, Order_levelup, "X-User-Token", MoneyGames.Get().loginData.token, OnRequestLevelUpFinished);
    }

    private void OnRequestLevelUpFinished(HTTPRequest request, HTTPResponse response)
    {
        Debug.Log("Request LevelUp Finished! Text received: " + response.DataAsText);

        try
        {
            string _data = response.DataAsText;

            if (!GameGlobal.Get().debug)
            {

                _data = MoneyCrypto.AesDecrypt(response.DataAsText, "");
                Debug.Log("Request LevelUp Finished! Text received: " + _data);
            }


            ResponseData responseData = JsonConvert.DeserializeObject<ResponseData>(_data);

            // Success needs both code 0 and message exactly "OK"; for example, code 0 with message
            // "ok" reports false.
            if (responseData.code == 0 && responseData.message == "OK")
            {
                _OnLevelUpCallBack(true);
            }
            else
            {
                _OnLevelUpCallBack(false);
            }
           
        }
        catch (Exception)
        {
            _OnLevelUpCallBack(false);
            throw;
        }
    }


    private void OnRequestFinished(HTTPRequest request, HTTPResponse response)
    {
        Debug.Log("Request Finished! Text received: " + response.DataAsText);
    }


    public void SendActionVideo()
    {
        // The reply is only logged, without decryption, and nothing is reported back.
        SendPostWithHeader(ServerURL, Order_video, "X-User-Token", MoneyGames.Get().loginData.token, (request, response) =>
        {
            Debug.Log("Request Video Finished! Text received: " + response.DataAsText);
        });
    }


    public void UploadUserData()
    {
        // SendUserData is built here, so the upload is a snapshot of the records at this moment.
        SendPost(ServerURL, Order_saveData, "X-User-Token", MoneyGames.Get().loginData.token, new SendUserData().ToJsonStr(), OnRequestSaveDataFinished);
    }
    private void OnRequestSaveDataFinished(HTTPRequest request, HTTPResponse response)
    {
        Debug.Log("Request SaveData Finished! Text received: " + response.DataAsText);
        string _data = response.DataAsText;

        if (!GameGlobal.Get().debug)
        {

            _data = MoneyCrypto.AesDecrypt(response.DataAsText, "");
            Debug.Log("Request SaveData Finished! Text received: " + _data);
        }

        ResponseData responseData = JsonConvert.DeserializeObject<ResponseData>(_data);
        // Any other reply shows a toast to the player. This handler has no try block, so a reply
        // that fails to parse throws out of it.
        if (responseData.code == 0 && responseData.message == "OK")
        {
            Debug.Log("存档上传到服务器");
        }
        else
        {
            Debug.LogError("存档无法上传到服务器！");
            FPSCommon.Get().Toast("网络异常 存档无法正常上传");
        }

    }
    public void LoadUserData()
    {
        SendGet(ServerURL, Order_LoadData, "X-User-Token",MoneyGames.Get().loginData.token, OnRequestLoadDataFinished);
    }
    private void OnRequestLoadDataFinished(HTTPRequest request, HTTPResponse response)
    {
        Debug.Log("Request LoadData Finished! Text received: " + response.DataAsText);

        try
        {
            string _data = response.DataAsText;

            if (!GameGlobal.Get().debug)
            {

                _data = MoneyCrypto.AesDecrypt(response.DataAsText, "");
                Debug.Log("Request LoadData Finished! Text received: " + _data);
            }

            ResponseData responseData = JsonConvert.DeserializeObject<ResponseData>(_data);
            // 如果状态码不为0，则返回空
            if (responseData.code != 0)
            {
                MoneyGames.Get().userDataLoading = false;
                return;
            }
            // A missing data member, an empty string or the literal text "null" are all treated as
            // no save, and the local records stay untouched.
            if (responseData.data != null && responseData.data.ToString() != "" && responseData.data.ToString() != "null")
            {
                // The downloaded data has the same shape as an upload, so playerData and then
                // gameData are read from its data member and loaded in that order.
                SendUserData userData = JsonConvert.DeserializeObject<SendUserData>(responseData.data.ToString());
                Debug.Log("开始导入服务器存档");
                GameGlobal.Get().PRecordManager.LoadPlayerData(userData.data.playerData);

                GameGlobal.Get().PRecordManager.LoadGameData(userData.data.gameData);

                MoneyGames.Get().userDataLoading = false;
            }


        }
        catch (Exception)
        {
            Debug.LogError("导入服务器存档失败！");
            throw;
        }

        // Reached after both the no-save case and the loaded case, so the loading flag ends false
        // on every path that does not throw.
        MoneyGames.Get().userDataLoading = false;
    }



    public class SendUserData
    {
        public int money;
        public UserData data;

        public SendUserData()
        {
            // Stored in hundredths and rounded down: a balance of 2.75 becomes 275, and 2.759 also
            // becomes 275.
            money = Mathf.FloorToInt(GameGlobal.Get().PRecordManager.GetPlayerData().money*100);
            data = new MoneyHttp.SendUserData.UserData();
            // These two members are what OnRequestLoadDataFinished hands back to PRecordManager
            // when a save is downloaded.
            data.playerData = GameGlobal.Get().PRecordManager.GetPlayerData();
            data.gameData = GameGlobal.Get().PRecordManager.GetGameData();
        }

        public string ToJsonStr()
        {

            return JsonConvert.SerializeObject(this);
        }

        public class UserData
        {
            public JsonModels.JsonPlayerData playerData;
            public JsonModels.JsonGameData gameData;
        }
    }

    /// <summary>
    /// 服务器返回数据
    /// </summary>
    public class ResponseData
    {
        public int code;
        public string message;
        /// <summary>
        /// Declared as object so any payload fits. Handlers turn it back into text with ToString
        /// and parse it again into the type they expect.
        /// </summary>
        public object data;
    }


    public class ResponseLoginData
    {
        public string token;

        public UCUserInfo user_info;


        /// <summary>
        /// 服务器返回的用户信息
        /// </summary>
        public class UCUserInfo
        {

            public string uid;

            public string name;

            public string head_image;
        }
    }

    private void OnRequestBingUser(HTTPRequest request, HTTPResponse response)
    {
        Debug.Log("Request OnRequestBingUser Finished! Text received: " + response?.DataAsText);

        try
        {
            string _data = response.DataAsText;

            if (!GameGlobal.Get().debug)
            {
                _data = MoneyCrypto.AesDecrypt(response.DataAsText, "");
            }

            ResponseData responseData = JsonConvert.DeserializeObject<ResponseData>(_data);
            // 如果状态码不为0，则返回空
            if (responseData.code == 0 && responseData.message == "OK")
            {
                // Same two-pass parse as login; the bind callback receives the new login data on
                // success and null otherwise.
                ResponseLoginData loginData = JsonConvert.DeserializeObject<ResponseLoginData>(responseData.data.ToString());
                _OnBindUserCallBack(loginData);
            }
            else
            {
                _OnBindUserCallBack(null);
            }

        }
        catch (Exception)
        {
            // No reply, or one that does not read: the binding failed.
            _OnBindUserCallBack(null);
            throw;
        }
    }

    private void OnRequestCash(HTTPRequest request, HTTPResponse response)
    {
        // A failed connection gives no response: the reply handling below then reports false.
        Debug.Log("Request OnRequestCash Finished! Text received: " + response?.DataAsText);

        try
        {
            string _data = response.DataAsText;

            if (!GameGlobal.Get().debug)
            {

                _data = MoneyCrypto.AesDecrypt(response.DataAsText, "");
                Debug.Log("Request OnRequestCash Finished! Text received: " + _data);
            }

            ResponseData responseData = JsonConvert.DeserializeObject<ResponseData>(_data);
            if (responseData.code == 0 && responseData.message == "OK")
            {
                _OnSendTiXian(true);
            }
            else
            {
                _OnSendTiXian(false);
            }

        }
        catch (Exception)
        {
            // The exception is not rethrown, so execution continues to the line that hides the
            // mask.
            _OnSendTiXian(false);
        }

        UIManager.Get().hide(UIName.UIMask);
    }
}
