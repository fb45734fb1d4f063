/*
 * Wraps a message in a rich-text color tag before Debug.Log, so the Unity console shows it in
 * yellow, red, blue, green or gray; the methods are static, so no component instance is needed.
 */
using UnityEngine;

public class DebugColor : MonoBehaviour
{
    //调试黄色
    public static void LogYellow(string str)
    {
        Debug.Log(string.Format("<color=yellow>{0}</color>", str));
    }
    public static void LogRed(string str)
    {
        Debug.Log(string.Format("<color=#ff0000>{0}</color>", str));
    }
    public static void LogBlue(string str)
    {
        Debug.Log(string.Format("<color=#0000FF>{0}</color>", str));
    }
    public static void LogGreen(string str)
    {
        Debug.Log(string.Format("<color=#008000>{0}</color>", str));
    }
    public static void LogGray(string str)
    {
        Debug.Log(string.Format("<color=#808080>{0}</color>", str));
    }
}
