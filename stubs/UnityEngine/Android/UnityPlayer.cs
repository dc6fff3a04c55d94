// Stand-in for the app's Java side, com.unity3d.player.UnityPlayer: the current activity (whose
// "vibrator" system service the game uses) and UnitySendMessage, by which the Java side replies
// to a GameObject on the next frame.
namespace UnityEngine.AndroidSide
{
    [JavaClass("com.unity3d.player.UnityPlayer")]
    public class UnityPlayer
    {
        public static readonly Activity currentActivity = new Activity();

        public static void UnitySendMessage(string obj, string method, string arg)
        {
            Frame.RunOnMainThread(() => GameObject.Find(obj)?.SendMessage(method, arg));
        }
    }

    /// <summary>android.app.Activity: only the system services the game asks for.</summary>
    public class Activity
    {
        readonly Vibrator _vibrator = new Vibrator();

        public object getSystemService(string name)
        {
            Debug.Log("Activity getSystemService " + name);
            return name == "vibrator" ? _vibrator : null;
        }
    }

    /// <summary>android.os.Vibrator: the device's vibrator; each call is logged.</summary>
    public class Vibrator
    {
        public void vibrate()
        {
            Debug.Log("Vibrator vibrate");
        }

        public void vibrate(long milliseconds)
        {
            Debug.Log("Vibrator vibrate " + milliseconds + " ms");
        }

        public void cancel()
        {
            Debug.Log("Vibrator cancel");
        }

        public bool hasVibrator()
        {
            Debug.Log("Vibrator hasVibrator true");
            return true;
        }
    }
}
