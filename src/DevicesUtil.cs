/*
 * Controls the Android device vibrator through Unity's JNI bridge. The constructor looks up the
 * current activity and its "vibrator" system service. Every other method forwards a call to that
 * Java object. In the editor the constructor returns early and leaves all three fields null, so
 * the vibrate, cancel and query methods are only usable on a device build.
 */
using UnityEngine;

public class DevicesUtil {
    public AndroidJavaClass unityPlayer;
    public AndroidJavaObject currentActivity;
    public AndroidJavaObject vibrator; //震动器对象

    /// <summary>
    /// 震动类（要添加震动功能，请添加VIBRATE权限）
    /// </summary>
    public DevicesUtil () {
        if(Application.isEditor) {
            return;
        }

        // Reaches the running activity through UnityPlayer's static currentActivity field.
        unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        // "vibrator" is the Android system service name for the Vibrator object that the methods
        // below call.
        vibrator = currentActivity.Call<AndroidJavaObject>("getSystemService", "vibrator");
        //默认为Application.isPlaying = false状态，必须要先运行一次，否则编辑器下无法震动
        if(Application.isEditor) {
            Handheld.Vibrate();
        }
    }

    /// <summary>
    /// 震动
    /// </summary>
    public void DoVibrate () {
        vibrator.Call("vibrate");
    }

    /// <summary>
    /// 震动time毫秒
    /// </summary>
    /// <param name="milliseconds"></param>
    public void DoVibrate (long milliseconds) {
        // Passes a long so the JNI call matches the Java vibrate(long) signature, where the
        // argument is a duration in milliseconds.
        vibrator.Call("vibrate", milliseconds);
    }

    /// <summary>
    /// 取消震动
    /// </summary>
    public void CancelVibrate () {
        // Stops any vibration currently running on the device.
        vibrator.Call("cancel");
    }

    /// <summary>
    /// 是否有振动器（true：有，false：无）
    /// </summary>
    /// <returns>The vibrator.</returns>
    public bool HasVibrator () {
        // Asks the device whether vibration hardware exists; this needs the Java object, so it
        // cannot answer in the editor.
        return vibrator.Call<bool>("hasVibrator");
    }
}
