/*
 * Caches the current Android activity from UnityPlayer and hands out either it or its application
 * context.
 */
using UnityEngine;

public class AndroidManager : MonoBehaviour
{
    // 插屏广告或者激励广告所需要的android储存
    static AndroidJavaObject currentlyActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");

    public static AndroidJavaObject GetCurrentlyActivity()
    {
        return currentlyActivity;
    }

    public static AndroidJavaObject GetContext()
    {
        // The application context is fetched through JNI on each call, not cached.
        return currentlyActivity.Call<AndroidJavaObject>("getApplicationContext");
    }
}
