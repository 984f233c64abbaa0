/*
 * An on-screen log console. While enabled it receives Unity log messages and colours them by type
 * into one capped text. It also offers show and hide, a font-size slider, a clear button and an
 * FPS counter. All handlers attach in OnEnable and are released in OnDisable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class VLog : MonoBehaviour
{
    private string myLog = string.Empty;
    public CanvasGroup canvasGroup;
    public Text text;
    public Text fpsText;
    public Slider slider;
    public Button logBtn;
    public Button cleanBtn;
    public BoolReactiveProperty isShow;
    public bool isDestroy;
    private string output;
    private string stack;
    private CompositeDisposable dis;

    void OnEnable()
    {
        dis = new CompositeDisposable();

        // isDestroy removes the whole console instead of wiring it up.
        if (isDestroy)
        {
            Destroy(gameObject);
        }
        else
        {
            Application.logMessageReceived += Log;
            // The console is hidden through alpha and interactable rather than by deactivating it,
            // so logging keeps running.
            isShow.Subscribe(b =>
            {
                if (!b)
                {
                    canvasGroup.alpha = 0;
                    canvasGroup.interactable = false;
                }
                else
                {
                    canvasGroup.alpha = 1;
                    canvasGroup.interactable = true;
                }
            }).AddTo(dis);

            slider.OnValueChangedAsObservable().Subscribe(x =>
            {
                // A slider value x maps to font size 15 + 30x, so 0.5 gives 30.
                text.fontSize = (int)(15 + x * 30);
            }).AddTo(dis);
            logBtn.OnClickAsObservable().Subscribe(_ =>
            {
                isShow.Value = !isShow.Value;
            }).AddTo(dis);
            cleanBtn.OnClickAsObservable().Subscribe(_ =>
            {
                text.text = output = stack = myLog = string.Empty;
            }).AddTo(dis);

            int frameCount = 0;
            double dt = 0.0;
            double fps = 0.0;
            // FPS is averaged over quarter-second windows, and subtracting the window instead of
            // zeroing carries the overshoot. For example, 15 frames in 0.26 s gives about 57.7 and
            // leaves 0.01 s.
            double updateRate = 4.0;

            Observable.EveryUpdate().Subscribe(_ =>
            {
                ++frameCount;
                dt += Time.deltaTime;
                if (dt > 1.0 / updateRate)
                {
                    fps = frameCount / dt;
                    frameCount = 0;
                    dt -= 1.0 / updateRate;
                }
                // The "###" format prints nothing for 0, so the label is empty until the first
                // window ends.
                fpsText.text = fps.ToString("###");
            }).AddTo(dis);
        }
    }

    void OnDisable()
    {
        // Unhooks the static log event so a disabled console stops receiving messages and lines
        // aren't added twice after a re-enable.
        Application.logMessageReceived -= Log;
        dis.Clear();
    }

    public void Log(string logString, string stackTrace, LogType type)
    {
        output = logString;
        if (type == LogType.Error)
        {
            output = "<color=#FF3333>" + output + "</color>";
        }
        if (type == LogType.Exception)
        {
            output = "<color=#FF8888>" + output + "</color>";
        }
        if (type == LogType.Warning)
        {
            output = "<color=#FFFF88>" + output + "</color>";
        }
        stack = stackTrace;

        myLog = myLog + "\n" + output;

        // Once the log passes 5000 characters, only the last 4000 are kept, so 5010 drops the
        // first 1010.
        if (myLog.Length > 5000)
        {
            myLog = myLog.Substring(myLog.Length - 4000);
        }

        text.text = myLog;
    }
}
