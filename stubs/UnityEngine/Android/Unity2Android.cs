// Stand-in for the app's Java side, com.alvivo.unity2androidlib.Unity2Android: the app's ad
// service, user id and WeChat sign-in that the game reaches through unityOrder. Replies the real
// side sends later come back through UnityPlayer.UnitySendMessage to "Android2Unity".
using System;
using System.IO;

namespace UnityEngine.AndroidSide
{
    [JavaClass("com.alvivo.unity2androidlib.Unity2Android")]
    public class Unity2Android
    {
        const string Receiver = "Android2Unity";
        const string DeviceIdFile = "device_id.txt";

        public string unityOrder(string order, string name, string value)
        {
            Debug.Log("Unity2Android unityOrder " + order + " [" + name + "] [" + value + "]");
            switch (order)
            {
                case "PlayAD":
                    // The rewarded ad shows and runs to its end.
                    UnityPlayer.UnitySendMessage(Receiver, "ADShowing", "");
                    UnityPlayer.UnitySendMessage(Receiver, "RewardAdClose", "");
                    return "";
                case "GetUserID":
                    UnityPlayer.UnitySendMessage(Receiver, "GetCustomerUserID", DeviceId());
                    return "";
                case "WxLogin":
                    // The user authorizes; WeChat hands back a fresh one-time code.
                    UnityPlayer.UnitySendMessage(Receiver, "GetWxToken", "1^" + Guid.NewGuid().ToString("N"));
                    return "SUCCESS";
                default:
                    return "";
            }
        }

        /// <summary>The device's id: made once, then kept in the data folder.</summary>
        static string DeviceId()
        {
            string dir = Application.persistentDataPath;
            string path = Path.Combine(dir, DeviceIdFile);
            if (File.Exists(path))
            {
                string kept = File.ReadAllText(path).Trim();
                if (kept != "")
                {
                    return kept;
                }
            }
            string id = Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, id);
            return id;
        }
    }
}
