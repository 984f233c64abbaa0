// Stand-ins for the ad and Android plug-ins, which can't run here: Unity Ads (the viewer always
// watches the ad to its end), AdmobController, UnityAndroidExtras (toasts and alerts are printed) and
// UniAndroidPermission (every permission is granted). Not the plug-ins' code; only what the scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public class ShowOptions { public Action<ShowResult> resultCallback { get; set; } }
    public static class Advertisement
    {
        public static void Show(string placementId, ShowOptions showOptions)
        {
            Debug.Log("[Ads] showing " + placementId + ": watched to the end");
            showOptions?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

public class AdmobController
{
    public static AdmobController Instance { get; } = new AdmobController();
    public void SceneLoading() => Debug.Log("[Admob] scene loading");
}

public class UnityAndroidExtras
{
    public static UnityAndroidExtras instance = new UnityAndroidExtras();
    public static event Action onAlertViewButtonClicked, onAlertViewNegativeButtonClicked;
    public void Init() => Debug.Log("[AndroidExtras] init");
    public void makeToast(string text, int length) => Console.WriteLine("[toast] " + text);
    public void alert(string text, string ok) => Console.WriteLine("[alert] " + text + " [" + ok + "]");
    public void alert(string text, string ok, string cancel) => Console.WriteLine("[alert] " + text + " [" + cancel + "] [" + ok + "]");
}

public enum AndroidPermission { CAMERA }

public static class UniAndroidPermission
{
    static readonly HashSet<AndroidPermission> granted = new HashSet<AndroidPermission>();
    internal static void Forget() => granted.Clear();
    public static bool IsPermitted(AndroidPermission permission) => granted.Contains(permission);
    public static void RequestPremission(AndroidPermission permission, Action onAllow = null, Action onDeny = null)
    {
        Debug.Log("[Permission] " + permission + " granted");
        granted.Add(permission);
        onAllow?.Invoke();
    }
}
