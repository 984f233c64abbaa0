/*
 * Loops an Image fading out and back in, each half taking a random 0.3–0.5 s, starting from opaque
 * white on every enable; disabling kills the loop.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LEDanimation : MonoBehaviour {

	Image image;
	Sequence seq;
	float timeAnima;


	void OnEnable () {
		image = GetComponent<Image>();
		image.color = Color.white;
		timeAnima = Random.Range(0.3f, 0.5f);
		seq = DOTween.Sequence();
		seq.Append(image.DOFade(0, timeAnima).SetEase(Ease.InQuart))
			.Append(image.DOFade(1, timeAnima).SetEase(Ease.OutQuart))
			.SetLoops(-1);
	}

	void OnDisable() {
		seq.Kill();
	}
}
