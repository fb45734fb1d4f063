/*
 * Holds three static key strings, each equal to its field name.
 */
using UnityEngine;

public class PlayerPrefsKeys : MonoBehaviour
{
    public static string Music_on = "Music_on";
    public static string Sound_on = "Sound_on";
    public static string Vibrate_on = "Vibrate_on";
}
