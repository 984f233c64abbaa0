/*
 * Spawns rising, fading glare sprites over a canvas. Start hides every object tagged Glare once.
 * Then, on start and on each re-enable, every interval tick waits a random 0–3999 ms, takes the
 * first inactive glare, gives it a random size, colour and alpha, and tweens it from just below
 * the canvas bottom to just above its top. Disabling ends the tick stream and kills every DOTween
 * tween without completing it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
using UniRx.Triggers;


public class Glare : MonoBehaviour {
	public Canvas canvas;
	public float interval;

	[Range(0, 255)]
	public byte colorMin;
	[Range(0, 255)]
	public byte colorMax;
	[Range(0, 255)]
	public byte alphaMin;
	[Range(0, 255)]
	public byte alphaMax;

	[Range(0, 116)]
	public int sizeMin;
	[Range(116, 500)]
	public int sizeMax;

	[Range(0f, 1f)]
	public float durationMin;
	[Range(1f, 10f)]
	public float durationMax;

	void Start() {
		var size = canvas.GetComponent<RectTransform>().sizeDelta;
		var glares = Observable.Return(GameObject.FindGameObjectsWithTag("Glare"))
			.SelectMany(_ => _.ToObservable());
		glares.Subscribe(rt => {
			rt.gameObject.SetActive(false);
		});
		this.OnEnableAsObservable()
			.StartWith(Unit.Default)
			.SelectMany(_ => Observable.Interval(System.TimeSpan.FromMilliseconds(interval))
				.TakeUntilDisable(this)
				.DoOnCompleted(() => { DOTween.KillAll(false); }))
			.SelectMany(_ => Observable.Timer(System.TimeSpan.FromMilliseconds(Random.Range(0, 4000))))
			.SelectMany(_ => glares.Where(rt => !rt.activeSelf).Take(1))
			.Subscribe(go => {
				go.SetActive(true);
				var rt = go.GetComponent<RectTransform>();
				var image = go.GetComponent<Image>();
				int s = Random.Range(sizeMin, sizeMax);
				// Bigger glares travel slower: with sizes 50–150, durations 0.5–5 and s = 100,
				// duration = 0.5 + 4.5 * 50 / 100 = 2.75 s.
				float duration = durationMin + ((durationMax - durationMin) * (s - sizeMin) / (sizeMax - sizeMin));
				rt.sizeDelta = new Vector2(s, s);
				rt.localPosition = new Vector2(Random.Range(-size.x/2, size.x/2), -size.y/2 - (s/2));
				image.color = new Color32((byte)Random.Range(colorMin, colorMax), (byte)Random.Range(colorMin, colorMax), (byte)Random.Range(colorMin, colorMax), (byte)Random.Range(alphaMin, alphaMax));
				rt.DOLocalMoveY(size.y/2 + (rt.sizeDelta.y/2), duration).OnComplete(() => { go.SetActive(false); });
				image.DOFade(0, duration*0.9f);
			});
	}
}
