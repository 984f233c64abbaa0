/// <summary>
/// Callback contract for an alert view's two buttons, each receiving a string from the dialog.
/// </summary>
public interface IAlertViewListener {

    //This will be called whenever the Right Button is pressed or  OK button is pressed in alertView
    void onAlertButtonClicked(string s);

    //This will be called whenever the Left Button is pressed or  Cancel button is pressed in alertView
    void onAlertNegativeButtonClicked(string s);
}
