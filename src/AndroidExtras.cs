/*
 * Wraps the UnityAndroidExtras singleton: Start initializes it, showToast and showAlertDialog pass
 * their text on to it, and the two alert-click events are handled only while the component is
 * enabled, where they just log the click.
 */
using UnityEngine;

public class AndroidExtras : MonoBehaviour {

    void OnEnable() {
        // These subscriptions pair with the removals in OnDisable, so a disabled component keeps
        // no handlers.
        UnityAndroidExtras.onAlertViewButtonClicked += onAlertButtonClicked;
        UnityAndroidExtras.onAlertViewNegativeButtonClicked += onAlertNegativeButtonClicked;
    }


    void OnDisable() {
        UnityAndroidExtras.onAlertViewButtonClicked -= onAlertButtonClicked;
        UnityAndroidExtras.onAlertViewNegativeButtonClicked -= onAlertNegativeButtonClicked;
    }

    void Start() {
        UnityAndroidExtras.instance.Init();
    }

    // Update is called once per frame
    void Update() {
    }

    public void showToast(string text) {
        UnityAndroidExtras.instance.makeToast(text, 1);
    }

    public void showAlertDialog(string alertText, string okText) {
        UnityAndroidExtras.instance.alert(alertText, okText);
    }

    public void showAlertDialog(string alertText, string okText, string cancelText) {
        UnityAndroidExtras.instance.alert(alertText, okText, cancelText);
    }

    public void onAlertButtonClicked() {
        Debug.Log("positive clicked");
    }

    public void onAlertNegativeButtonClicked() {
        Debug.Log("negative clicked");
    }
}
