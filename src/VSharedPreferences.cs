/*
 * Reads a string by key through the Java static method "getVar", passing the current Android
 * activity. init must run before getPreferences.
 */
using UnityEngine;

public class VSharedPreferences : MonoBehaviour
{
    private AndroidJavaObject activity;
    private AndroidJavaClass clazz;

    public void init()
    {
        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        clazz = new AndroidJavaClass("com.nv.mylibrary.Clazz");
    }

    public string getPreferences(string key)
    {
        return clazz.CallStatic<string>("getVar", activity, key);
    }
}
