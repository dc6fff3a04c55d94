/*
 * Bridges Unity to a Java class on Android. Each public method names an order and its arguments,
 * and they all pass through SendOrder, which calls the Java method unityOrder with three strings:
 * order name, parameter name, parameter value. On any other platform no Java object is made, and
 * every order returns an empty string. The instance registers itself in Awake, so Get returns null
 * before that.
 */
using UnityEngine;

public class SendOrder2Android : MonoBehaviour
{
    public static SendOrder2Android _inst;

    AndroidJavaObject _ajc;

    void Awake()
    {
        // The Java side is there on Android only; SendOrder calls it only there.
        if (Application.platform == RuntimePlatform.Android)
        {
            // Created here only; SendOrder checks the platform again before using it.
            _ajc = new AndroidJavaObject("com.alvivo.unity2androidlib.Unity2Android");
        }
        _inst = this;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public static SendOrder2Android Get()
    {
        return _inst;
    }

    public void ShowHongbao()
    {
        SendOrder("Linghongbao", "", "");
    }

    /// <summary>
    /// 预加载广告
    /// </summary>
    /// <param name="SceneId"></param>
    public void LoadAd(string SceneId)
    {
        SendOrder("LoadAD", "", SceneId);
    }


    /// <summary>
    /// 展示广告 ： 场景ID  场景名称
    /// </summary>
    /// <param name="sceneId"></param>
    /// <param name="sceneName"></param>
    public void ShowAD(string sceneId, string sceneName)
    {
        // The scene name goes in the parameter-name slot and the id in the value slot, as in the
        // other ad orders. The start event is sent once the Java call returns.
        SendOrder("PlayAD", sceneName, sceneId);
        // 记录游戏行为广告开始播放
        MoneyTD.Get().SendEvent_ADStart(sceneName);
    }

    public void ShowTest()
    {
        SendOrder("Toast", "", "测试 UnityOrderLib");
    }

    public void AddJinbi(long number)
    {
        SendOrder("AddJinbi", "", number.ToString());
    }

    public string GetJinbi()
    {
        // Returns the Java result as a string, or "" off Android.
        return SendOrder("GetJinbi");
    }

    public string ShowTixian(int level)
    {
        return SendOrder("ShowTixian", "", level.ToString());
    }

    public string CheckWechat()
    {
        Debug.Log("################################ CheckWechat");
        return SendOrder("CheckWechat");
    }

    public string ShowCashBalance(int level)
    {
        return SendOrder("ShowCashBalance", "", level.ToString());
    }

    public string CheckIn(int jinbi)
    {
        return SendOrder("CheckIn", "", jinbi.ToString());
    }

    public string GetHongbaoAvailable()
    {
        return SendOrder("GetHongbaoAvailable");
    }

    public string ShowInterstitialAd(string sceneId, string sceneName)
    {
        return SendOrder("ShowInterstitialAd", sceneName, sceneId);
    }


    // 预加载插屏广告
    public string LoadInterstitialAd(string sceneId, string sceneName)
    {

        return SendOrder("LoadInterstitialAd", sceneName, sceneId);
    }

    public string ShowBanner(string scene)
    {
        return SendOrder("ShowBanner", "", "");
    }

    public string HideBanner()
    {
        return SendOrder("HideBanner", "", "");
    }

    public string GetHongbaoMoney()
    {
        return SendOrder("GetHongbaoMoney", "", "");
    }

    public string CheckNewPlayer()
    {
        return SendOrder("CheckNewPlayer", "", "");
    }

    public string LoadNativeAD(string sceneId, string sceneName)
    {
        return SendOrder("LoadNativeAd", sceneName, sceneId);
    }

    public string ShowNativeAD(string sceneId, string sceneName)
    {
        return SendOrder("ShowNativeAd", sceneName, sceneId);
    }

    public string HideNativeAD(string sceneId, string sceneName)
    {
        return SendOrder("HideNativeAd", sceneName, sceneId);
    }

    /// <summary>
    /// 获取Android网关统一标识符 customerUserId
    /// </summary>
    /// <returns></returns>
    public string GetCustomerUserId()
    {
        return SendOrder("GetUserID", "", "");
    }


    public string WxLogin()
    {
        return SendOrder("WxLogin", "", "");
    }

    /// <summary>
    /// 加密
    /// </summary>
    /// <returns></returns>
    public string Encrypt_AES(string text)
    {
        // The text travels in the parameter-name slot, with the value slot left empty; the same
        // holds for decrypt.
        return SendOrder("encrypt", text, "");
    }

    /// <summary>
    /// 解密
    /// </summary>
    /// <returns></returns>
    public string Decrypt_AES(string text)
    {
        return SendOrder("decrypt", text, "");
    }

    /// <summary>
    /// 向友盟打邮戳
    /// </summary>
    /// <param name="eventId"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public string SendUMEvent(string eventId, string key, string value)
    {
        // Key and value are joined with a comma into one value string.
        return SendOrder("UMEvent", eventId, key + "," + value);
    }

    private string SendOrder(string orderName, string paramName = "", string paramValue = "")
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            string ret = _ajc.Call<string>("unityOrder", orderName, paramName, paramValue);
            // A null from Java is turned into "", so callers never get null.
            if (ret != null)
            {
                Debug.Log(orderName + " 请求成功");
                Debug.Log("result = " + ret);
                return ret;
            }
        }
        return "";
    }



}
