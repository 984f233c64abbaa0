/*
 * Runs the screen flow and saved progress. Awake loads or creates the DataSave, copies its coins
 * into COIN and wires up the button and preference subscriptions. The menu, drink-choice and game
 * screens are CanvasGroups swapped by changeScreen, and Escape walks back through them. Drink
 * unlocks and coin rewards go through rxPopup, and the subscription to its result is kept in
 * adsDisposible so only one is live at a time. Progress goes to PlayerPrefs under "data" when a
 * drink is unlocked, when coins are earned and whenever the menu appears again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using System;
using DG.Tweening;
using System.Linq;

public class Game : MonoBehaviour {
    public static Game instance;

    [Header("Контроллеры")]
    public RxPopup rxPopup;
    public VSharedPreferences preferences;
    public GameMode gameMode;
    public DataBase db;
    public DataSave dataSave;

    [Header("Настройки")]
    public IntReactiveProperty COIN;

    [Header("Экраны")]
    public CanvasGroup menuCanvasGroup;
    public CanvasGroup chooseCanvasGroup;
    public CanvasGroup gameCanvasGroup;

    [Header("Share")]
    public CanvasGroup shareCanvasGroup;
    public RectTransform shareRect;

    [Header("Выбор итема")]
    public List<Button> btnChooseL;
    public int choose;
    public Text coinText;

    [Header("Сcылки")]
    public string urlMoreGames;
    public string urlPolicy;

    [Header("Другое")]
    public Image licensionImage;

    public CompositeDisposable adsDisposible;

    /// <summary>
    /// The order matters: dataSave must be loaded before COIN and showChoose read it, and instance
    /// is set first so other scripts can reach it.
    /// </summary>
    void Awake () {
        instance=this;
        preferences.init();
        dataSave=LoadProgress();
        COIN.Value=dataSave.coin;
        showChoose();
        rxSubscribe();
        Screen.sleepTimeout=SleepTimeout.NeverSleep;
    }

    void rxSubscribe () {
        adsDisposible=new CompositeDisposable();

        // Fires each time the menu is shown again. It turns off the webcam, closes any popup and
        // saves the current coin count.
        menuCanvasGroup.gameObject.OnEnableAsObservable()
            .Subscribe(_ =>
            {
                gameMode.webCam.gameObject.SetActive(false);
                Preferences.cameraEnabled.Value=false;
                rxPopup.gameObject.SetActive(false);
                dataSave.coin=COIN.Value;
                SaveProgress(dataSave);
            })
            .AddTo(this);
        for (int i = 0; i < btnChooseL.Count; i++) {
            // A copy of the loop variable, so each click handler keeps its own index and not the
            // last value of i.
            int ii=i;
            btnChooseL[i].OnClickAsObservable()
                .Subscribe(_ =>
                {
                    btnChoose(ii);
                })
                .AddTo(this);
        }
        COIN.SubscribeToText(coinText).AddTo(this);
        Preferences.soundEnabled
            .Subscribe(b =>
            {
                VSound.mute=!b;
            })
            .AddTo(this);
        licensionImage.OnPointerClickAsObservable()
            .Subscribe(_ =>
            {
                licensionImage.gameObject.SetActive(false);
            })
            .AddTo(this);
    }

    public void btnChoose (int num) {
        VSound.Tap();
        choose=num;
        // An unlocked drink goes straight to the game screen. A locked one opens the popup
        // instead.
        if (!dataSave.drinkLockList[num].isLock) {
            applyChoose();
            changeScreen(gameCanvasGroup,chooseCanvasGroup,1);
        } else {
            // Clear disposes any earlier popup subscription and keeps the container usable, so a
            // second tap does not add another unlock handler.
            adsDisposible.Clear();
            rxPopup.init(3,0);
            rxPopup.getResult
                .Take(1)
                .Where(r => r==UnityEngine.Advertisements.ShowResult.Finished)
                .Subscribe(_ =>
                {
                    rxPopup.gameObject.SetActive(false);
                    // The unlock is saved at once and the lock icons are drawn again.
                    dataSave.drinkLockList[num].isLock=false;
                    SaveProgress(dataSave);
                    showChoose();
                })
                .AddTo(adsDisposible);
        }
    }
    public void btnBack () {
        VSound.BackClick();
        changeScreen(menuCanvasGroup,gameCanvasGroup,1);
    }
    public void btnBack2 () {
        VSound.BackClick();
        changeScreen(menuCanvasGroup,chooseCanvasGroup,1);
    }

    /// <summary>
    /// Mode 0 swaps the screens at once. Mode 1 crossfades over 0.3 s, and the hidden group is
    /// turned off only when its fade ends, so both groups are active during the fade.
    /// </summary>
    public void changeScreen (CanvasGroup show,CanvasGroup hide,int mode=0) {
        AdmobController.Instance.SceneLoading();
        switch (mode) {
            case 0:
                hide.alpha=0;
                show.alpha=1;
                hide.gameObject.SetActive(false);
                show.gameObject.SetActive(true);
                break;
            case 1:
                show.alpha=0;
                show.gameObject.SetActive(true);
                show.DOFade(1,0.3f);
                hide.DOFade(0,0.3f)
                    .OnComplete(() => { hide.gameObject.SetActive(false); });
                break;
        }
    }

    private void applyChoose () {

    }

    public void showChoose () {
        for (int i = 0; i < btnChooseL.Count; i++) {
            // Turns on each button's child named "lock" to match its saved state.
            // dataSave.drinkLockList needs at least as many entries as btnChooseL.
            IxbeVel.findChildObj(btnChooseL[i].transform,"lock").SetActive(dataSave.drinkLockList[i].isLock);
        }
    }

    public void btnPlay () {
        VSound.Tap();
        changeScreen(chooseCanvasGroup,menuCanvasGroup,1);
    }
    public void btnMoreGames () {
        Application.OpenURL(urlMoreGames);
    }
    public void btnPolicy () {
        Application.OpenURL(urlPolicy);
    }
    public void btnLicension () {
        licensionImage.gameObject.SetActive(true);
    }
    public void btnSound () {
        VSound.Tap();
        Preferences.soundEnabled.Value=!Preferences.soundEnabled.Value;
    }
    public void btnVibro () {
        VSound.Tap();
        Preferences.vibrationEnabled.Value=!Preferences.vibrationEnabled.Value;
    }

    public void btnShare () {
        VSound.Tap();
        string appPlay="#";
        // Builds the name from milliseconds since startup with the decimal point removed, so a
        // Time.time of 12.5 gives "img_12500".
        string fileName="img_"+(Time.time*1000).ToString().Replace(".",string.Empty);
        string text=LanguageController.GetString("iplay")+" "+LanguageController.GetString("inapp")+" "+LanguageController.GetString("app_name")+" "+appPlay;

        // The share group is made transparent around the Share call and shown again two frames
        // later.
        shareCanvasGroup.alpha=0;
        GetComponent<Share>().OnShareTextWithImage(text,fileName,shareRect);
        Observable.TimerFrame(2)
            .Subscribe(_ =>
            {
                shareCanvasGroup.alpha=1;
            });
    }

    public void btnSaveImage () {
        VSound.Tap();
        // Uses the universal sortable date pattern, drops the trailing Z and turns colons into
        // underscores for the file name.
        var fileName="img_"+System.DateTime.Now.ToString("u").Replace("Z",string.Empty).Replace(":","_")+".png";
        var idir="/"+LanguageController.GetString("app_name")+"/";
        shareCanvasGroup.alpha=0;
        GetComponent<Share>().OnSaveImage(idir,fileName);
        Observable.TimerFrame(2)
            .Subscribe(_ =>
            {
                shareCanvasGroup.alpha=1;
            });
    }

    //***Реклама
    public void btnShowAds () {
        VSound.Tap();
        // The same single-subscription pattern as unlocking a drink. The reward handler runs once
        // because of Take(1).
        adsDisposible.Clear();
        rxPopup.init(0,0);
        rxPopup.getResult
            .Take(1)
            .Where(r => r==UnityEngine.Advertisements.ShowResult.Finished)
            .Subscribe(_ =>
            {
                // Adds db.coinForAds (30 by default) and saves the coins at once, so the reward is
                // kept even if the app is closed before returning to the menu.
                COIN.Value+=db.coinForAds;
                dataSave.coin=COIN.Value;
                SaveProgress(dataSave);
                rxPopup.gameObject.SetActive(false);
            })
            .AddTo(adsDisposible);
    }

    /// <summary>
    /// On first launch this builds a fresh record from the db tables and saves it at once. After
    /// that it reads the record stored under "data".
    /// </summary>
    public DataSave LoadProgress () {
        if (!PlayerPrefs.HasKey("data")) {
            DataSave dat=new DataSave();
            dat.coin=0;
            dat.drinkLockList=new List<DataSave.DrinkLock>();
            for (int i = 0; i < db.drinks.Count; i++) {
                // The starting lock flag comes from the dataSave set in the inspector, so that
                // list must have at least as many entries as db.drinks.
                dat.drinkLockList.Add(new DataSave.DrinkLock(dataSave.drinkLockList[i].isLock,new List<int>()));
                for (int j = 0; j < db.fruit.Count; j++)
                {
                    // Every fruit with a non-zero cost starts out locked for every drink.
                    if (db.fruit[j].cost!=0) {
                        dat.drinkLockList[i].lockFruitId.Add(j);
                    }
                }
            }
            PlayerPrefsSerializer.Save("data",dat);
            return dat;
        } else {
            return (PlayerPrefsSerializer.Load("data") as DataSave);
        }
    }

    public void SaveProgress (DataSave ds) {
        PlayerPrefsSerializer.Save("data",ds);
    }

    private void Update () {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (menuCanvasGroup.gameObject.activeSelf&&menuCanvasGroup.alpha==1) {
                Application.Quit();
            }
            // A screen counts only when its alpha is 1, so Escape is ignored while a fade runs.
            // The menu is checked first, so going back to the menu does not also quit on the same
            // key press.
            if (chooseCanvasGroup.gameObject.activeSelf&&chooseCanvasGroup.alpha==1) {
                btnBack2();
                // Closes the unlock popup that may be open over the choice screen.
                rxPopup.gameObject.SetActive(false);
            }
            if (gameCanvasGroup.gameObject.activeSelf&&gameCanvasGroup.alpha==1) {
                btnBack();
            }
        }
    }

    [ContextMenu("Delete Prefs")]
    void deletePrefs () {
        PlayerPrefs.DeleteAll();
    }
}
