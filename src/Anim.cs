/*
 * Drives idle animations: eyes that blink at random, a hand that shakes at random and a sun that
 * spins without stopping. The blink and shake loops start on every enable and end on disable. The
 * sun tween is built once and paused or resumed by the same enable and disable events.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;

public class Anim : MonoBehaviour {
    public Sprite Open;
    public Sprite Close;
    public UnityEngine.UI.Image Eyes;

    public RectTransform Hand;
    public RectTransform Sun;

    void Start (){
        // StartWith starts the first loop at once, because Start runs after the first OnEnable.
        // Defer picks a new 0–5 s wait on every Repeat, and the eyes stay closed for 500 ms each
        // time.
        this.gameObject.OnEnableAsObservable()
            .StartWith(Unit.Default)
            .SelectMany(_ => Observable
                .Defer(() => Observable.Timer(System.TimeSpan.FromMilliseconds(Random.value * 5000)))
                .Do(__ => Eyes.sprite = Close)
                .Delay(System.TimeSpan.FromMilliseconds(500))
                .Do(__ => Eyes.sprite = Open)
                .Repeat()
                .TakeUntilDisable(this.gameObject)
            )
            .Subscribe();

        // The hand shakes after a fresh 1–5 s wait each cycle. The 1 s shake tween is started
        // without waiting for it to end, so a short wait can start a new shake over the old one.
        this.gameObject.OnEnableAsObservable()
            .StartWith(Unit.Default)
            .SelectMany(_ => Observable
                .Defer(() => Observable.Timer(System.TimeSpan.FromMilliseconds(Random.value * 4000 + 1000)))
                .Do(__ => this.Hand.DOShakeRotation(1, new Vector3(0, 0, 90), 10, 90, true))
                .Repeat()
                .TakeUntilDisable(this.gameObject)
            )
            .Subscribe();

        var tween = Sun
            .DOLocalRotate(new Vector3(0f, 0f, -359f), 10.0f, RotateMode.FastBeyond360)
            .SetLoops(-1, LoopType.Restart)
            .SetEase(Ease.Linear);
        this.gameObject.OnEnableAsObservable()
            .Merge(this.gameObject.OnDisableAsObservable())
            .Subscribe(_ =>
            {
                // This toggles the tween instead of checking which event fired, so it needs enable
                // and disable to alternate strictly.
                if (tween.IsPlaying())
                {
                    tween.Pause();
                }
                else
                {
                    tween.Play();
                }
            });
    }
}
