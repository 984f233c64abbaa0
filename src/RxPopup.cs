/*
 * Shows a confirm popup whose message depends on a type number and on the system language. Type 2
 * is a coin purchase, and OK only raises isPressedOkBtn. Other types offer a rewarded ad, and its
 * ShowResult is emitted on getResult. Closing emits Skipped and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UniRx;
using UniRx.Triggers;

public class RxPopup : MonoBehaviour {
	public Text messageText;
	public Text yesText;
	public Text noText;
	public BoolReactiveProperty isPressedOkBtn;
	public int typePopup;
	public CompositeDisposable disPopup;
	public ISubject<ShowResult> getResult = new Subject<ShowResult>();
	
	public void init(int num = 0,int cost = 0) {
		// Clearing keeps the same disPopup instance between openings while disposing whatever was
		// added to it for the previous opening.
		if (disPopup == null) {
			disPopup = new CompositeDisposable ();
		} else {
			disPopup.Clear ();
		}
		gameObject.SetActive (true);
		isPressedOkBtn.Value = false;
		typePopup = num;
		int sum=Game.instance.db.coinForAds;   // 获取广告奖励的金币数
		// The yes/no labels are only set here, so in other languages they keep their scene text; a
		// num outside 0–3 leaves the previous message in place.
		if (Application.systemLanguage == SystemLanguage.Russian) {    // 语言为俄语系统
			yesText.text = "ДА";
			noText.text = "НЕТ";
			if (num == 0){
				messageText.text = "Посмотреть рекламу и получить <b>"+ sum + "</b> монет?";
			}
			if (num == 1){
				// Shows the shortfall: a cost of 300 with 120 coins gives 180.
				messageText.text = "Не хватает <b>"+(cost -Game.instance.COIN.Value) + "</b> монет.\nПосмотреть рекламу и получить <b>"+sum+"</b> монет?";
			}
			if (num == 2){
				messageText.text = "Купить выбранный элемент за <b>"+cost+"</b> монет?";
			}
			if (num == 3){
				messageText.text = "Открыть новый элемент за просмотр рекламы?";
			}
		} else {  // 其它语言下得语言文字
			if (num == 0){
				messageText.text = "View ads and get <b>"+sum+"</b> coins?";
			}
			if (num == 1){
				messageText.text = "Not enough <b>"+(cost-Game.instance.COIN.Value) + "</b> coins.\nView ads and get <b>"+sum+"</b> coins?";
			}
			if (num == 2){
				messageText.text = "Buy the selected item for <b>" + cost + "</b> coins?";
			}
			if (num == 3){
				messageText.text = "Open new element for viewing ads?";
			}
		}

	}

	public void OnOkPopupButton() {
		VSound.Tap ();
		if (typePopup == 2) {  // покупка за монеты
			isPressedOkBtn.Value = true;
		} else {  // 0, 1, 3 — за просмотр рекламы
			Advertisement.Show ("rewardedVideo", new ShowOptions { resultCallback = r => getResult.OnNext (r) });
		}
	}

	public void OnClosePopupButton() {
		VSound.Tap ();
		getResult.OnNext (ShowResult.Skipped);
		gameObject.SetActive (false);  // popup界面消失
	}
}
