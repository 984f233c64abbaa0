/*
 * Runs a drink-mixing scene in which fruits are dropped into a liquid simulation, and ties that
 * simulation to coins, sounds and the pad UI. OnEnable loads saved progress and scales the
 * backdrops to the screen. It then builds the fruit pad for the chosen drink and calls rx, which
 * adds the reactive subscriptions to dis. A fruit button either spawns a random prefab of that
 * fruit or, if the fruit is locked, opens a popup to buy it with coins or earn coins from an ad.
 * OnDisable clears dis, removes dynamic bodies and fades every sound out. The pad toggles set up
 * in Start are not part of dis.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using DG.Tweening;
using UniRx;
using System;
using UnityEngine.UI;
using System.Linq;

public class GameMode : MonoBehaviour
{
    /// <summary>
    /// Shared state used throughout: save data, the coin property, the database, the chosen drink
    /// index, the popup and the ad subscriptions.
    /// </summary>
    public Game game;

    [Header("UI")]
    public RectTransform canvasRect;

    public Button addFruitBtn;
    public Button addSyropBtn;

    //display text on current Coin
    public Text coinText;
    //Display on the screen why it is empty содержимого
    public Text whyText;

    [Header("Ресурсы Объекты")]
    public WebCamera webCam;

    public LiquidController liquidController;

    //Menu button to select a berry
    public RectTransform fruitsPadRect;
    public RectTransform syropPadRect;

    //List of buttons across the fruit
    public List<Button> fruitPadItemBtnL;
    //List of resources across a part of the image (Buttons Fruits)
    public List<Sprite> addFruitSpriteL, addSyropSpriteL;
    //Physics Object
    public GameObject liquidPhysicsObj;
    //Container Object for fruits
    public Transform fruitTrans;
    //Distortion objetos
    public List<GameObject> distortionObjList;

    //Transform objetos Задники
    public List<Transform> sclaleObjTransList;

    //Количество фруктов нынешнее
    public int currentFruitCount;

    /// <summary>
    /// The Start subscriptions keep at most one of these two pads true at a time.
    /// </summary>
    public BoolReactiveProperty isFruitPad;
    public BoolReactiveProperty isSyropPad;

    //Максимально количество фруктов
    [Header("Параметры Настройки")]
    public int maxFruitCount = 8;
    public Vector3ReactiveProperty accelV3;
    /// <summary>
    /// Stays true until a coin-eligible fruit leaves the bounds; it picks the 3 or 1 coin bonus
    /// each time the liquid empties.
    /// </summary>
    public bool isFruitEmpty = true;

    [Header("Для теста")]
    public List<GameObject> testObjList;

    [Header("Sounds")]
    public AudioSource In;
    public AudioSource Out;
    public AudioSource Shake;
    public AudioSource[] Splash;
    public AudioSource[] IceEmpty;
    public AudioSource[] AnyEmpty;
    public AudioSource ShowPad;
    public AudioSource HidePad;

    /// <summary>
    /// Built in Start from fixed indexes, so Splash, IceEmpty and AnyEmpty each need at least three
    /// entries.
    /// </summary>
    private AudioSource[] Sounds;

    /// <summary>
    /// Holds everything subscribed in rx and AddFruit; it is recreated on each enable and cleared
    /// on disable.
    /// </summary>
    private CompositeDisposable dis;
    private CompositeDisposable disBtn;

    void Start()
    {
        Sounds = new AudioSource[]{ In, Out, Shake, Splash[0], Splash[1], Splash[2],
            IceEmpty[0], IceEmpty[1], IceEmpty[2], AnyEmpty[0], AnyEmpty[1], AnyEmpty[2], ShowPad, HidePad };

        //Показ Панелей и анимации кнопок
        isFruitPad.Where(active => active).Subscribe(_ => isSyropPad.Value = false);
        // When one pad opens, the other is set false; a ReactiveProperty does not re-emit a value
        // it already holds, so this does not loop.
        isSyropPad.Where(active => active).Subscribe(_ => isFruitPad.Value = false);

        // A ReactiveProperty emits its current value on subscribe, so at Start this sets sprite 0,
        // plays HidePad and hides the panel; each sprite list needs two entries.
        isSyropPad.Subscribe(active =>
        {
            addSyropBtn.image.sprite = addSyropSpriteL[active ? 1 : 0];
            (active ? ShowPad : HidePad).Play();
            syropPadRect.gameObject.SetActive(active);
        });

        isFruitPad.Subscribe(b =>
        {
            addFruitBtn.image.sprite = addFruitSpriteL[b ? 1 : 0];
            (b ? ShowPad : HidePad).Play();
            fruitsPadRect.gameObject.SetActive(b);
        });

        // Both clicks map to their own property, so one handler toggles whichever pad was pressed.
        Observable.Merge(addFruitBtn.OnClickAsObservable().Select(_ => isFruitPad),
                         addSyropBtn.OnClickAsObservable().Select(_ => isSyropPad)).Subscribe(pad =>
        {
            VSound.Tap();
            pad.Value = !pad.Value;
        });
    }

    void OnEnable()
    {
        dis = new CompositeDisposable();
        disBtn = new CompositeDisposable();
        //загрузка
        game.dataSave = game.LoadProgress();

        // From here on, every coin change also writes dataSave.coin, but only the purchase and ad
        // paths call SaveProgress.
        game.COIN.Value = game.dataSave.coin;

        //Корректировка размеров объектов на разных размерах экранов
        //скалируем объекты

        float k = canvasRect.sizeDelta.x / canvasRect.sizeDelta.y / 0.5625f;
        // k is the canvas aspect relative to 9:16 (0.5625); a 1080x1920 canvas gives 1, and
        // 1440x1920 gives 0.75/0.5625 ≈ 1.33, stretching x only.
        foreach (var _tr in sclaleObjTransList)
        {
            _tr.localScale = new Vector3(k,1,1);
        }

        // Counters are reset before rx subscribes to anything that reads them.
        SetStart();

        liquidPhysicsObj.SetActive(true);

        // Every spawner tagged ParticleSpawner gets the chosen drink's colour.
        Observable.ToObservable(GameObject.FindGameObjectsWithTag("ParticleSpawner")).Subscribe(ps =>
        ps.GetComponent<LPParticleGroup>()._Color = game.db.drinks[game.choose].color);

        MakeUpFruitPad();

        // The pad must already be built, because this only toggles lock icons on its buttons.
        RefreshFruitButton();

        rx();

        foreach (var obj in testObjList)
        {
            obj.SetActive(false);
        }
    }

    void rx()
    {
        Preferences.cameraEnabled.Subscribe(webCam.gameObject.SetActive).AddTo(dis);
        game.COIN.SubscribeToText(coinText).AddTo(dis);
        for (int i = 0; i < fruitPadItemBtnL.Count; i++)
        {
            // Copies the loop index so each handler keeps its own button number.
            int ii = i;
            fruitPadItemBtnL[i].OnClickAsObservable().Subscribe(_ =>
           {
               btnFruitChoose(ii);
           }).AddTo(dis);
        }

        //Подсчет количества фруктов, брошенных в очень
        liquidController.isEmpty.Where(x => x).Skip(1).Subscribe(x =>
        {
            // Skip(1) after Where drops the first true (the current value at subscribe), so only
            // later emptyings pay out: 3 coins if no coin fruit left since the last empty,
            // otherwise 1.
            game.COIN.Value += isFruitEmpty ? 3 : 1;
            game.dataSave.coin = game.COIN.Value;
            isFruitEmpty = true;
        }).AddTo(dis);
        //Отображает сообщение, почему пополнение пусто
        liquidController.isEmpty.Skip(1).Subscribe(b =>
        {
            // Skip(1) ignores the initial value, so the hint appears only on a real change to
            // empty.
            whyText.enabled = b;
        }).AddTo(dis);
        liquidController.currentParticleCount.Pairwise().Subscribe(x =>
        {
            foreach (var _particle in fruitTrans.GetComponentsInChildren<FruitParticle>())
            {
                // Once the count reaches 60% of maxParticle (600 of 1000, for example), every
                // fruit becomes coin-eligible; |= never clears the flag.
                _particle.isGetCoin |= liquidController.currentParticleCount.Value >= liquidController.maxParticle * 0.6f;
            }
            // A falling count while liquid remains means it is pouring out, so Out plays unless it
            // already is.
            if (x.Current < x.Previous && !liquidController.isEmpty.Value && !Out.isPlaying)
            {
                Out.Play();
            }
        }).AddTo(dis);
        var oldParticleCount = 0;
        // Buffer(1, 75) emits one frame out of every 75. If the count has not dropped since the
        // last check, Out fades over 1 s, then stops and gets its volume back.
        Observable.EveryUpdate().Buffer(1, 75).Subscribe(__ =>
        {
            if (oldParticleCount <= liquidController.currentParticleCount.Value)
            {
                Out.DOFade(0, 1).OnComplete(() =>
                {
                    Out.Stop();
                    Out.volume = 1;
                });
            }
            oldParticleCount = liquidController.currentParticleCount.Value;
        }).AddTo(dis);



        // Skip(1) ignores the initial value. A start plays In; a stop waits 0.5 s, then fades In
        // out and restores its volume.
        liquidController.isPour.Skip(1).Subscribe(b =>
        {
            whyText.enabled = false;
            if (b)
            {
                In.Play();
            }
            else
            {
                Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(__ =>
                {
                    In.DOFade(0, 1).OnComplete(() =>
                    {
                        In.Stop();
                        In.volume = 1;
                    });
                }).AddTo(dis);
            }
        }).AddTo(dis);
        // While the glass is empty, a sideways tilt beyond ±1.7 on x refills it through OnPour.
        liquidController.accelerometerV3.Where(v3 => liquidController.isEmpty.Value).Select(v3 => v3.x).Where(x => Mathf.Abs(x) > 1.7f).Subscribe(x =>
        {
            liquidController.OnPour();
        }).AddTo(dis);

        liquidController.accelerometerV3.Subscribe(x =>
        {
            float angle = Mathf.Atan2(x.y, x.x) * Mathf.Rad2Deg + 90f;
        }).AddTo(dis);

        Preferences.cameraEnabled.Subscribe(b =>
        {
            // Requires at least two distortion objects; they follow the camera preference just
            // like the webcam.
            distortionObjList[0].SetActive(b);
            distortionObjList[1].SetActive(b);
        }).AddTo(dis);

        // Runs after the isPour subscription, so a true value here fires its stop path before the
        // delayed OnPour starts a pour.
        liquidController.isPour.Value = false;
        Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(_ =>
        {
            liquidController.OnPour();
        }).AddTo(dis);
    }

    void btnFruitChoose(int num)
    {
        // lockFruitId lists the locked fruit indexes for the chosen drink; an unlocked fruit
        // spawns only while under maxFruitCount.
        if (!game.dataSave.drinkLockList[game.choose].lockFruitId.Any(x=>x==num))
        {
            if (currentFruitCount < maxFruitCount)
                AddFruit(game.db.fruit[num].prefabObjList[UnityEngine.Random.Range(0, game.db.fruit[num].prefabObjList.Count)] //randomly chooses the object spawn
                , num);
        }
        else
        {
            VSound.Tap();
            // Drops earlier popup subscriptions so an old OK or ad result cannot fire again.
            game.adsDisposible.Clear();
            if (game.COIN.Value >= game.db.fruit[num].cost)
            {
                // Popup mode 2 confirms a purchase. OK removes the fruit from every drink's lock
                // list, deducts the cost, saves and refreshes the locks.
                game.rxPopup.init(2, game.db.fruit[num].cost);
                game.rxPopup.isPressedOkBtn.Where(b => b).Subscribe(ok =>
                {
                    foreach (var iter in game.dataSave.drinkLockList)
                    {
                        iter.lockFruitId.Remove(num);
                    }
                    game.COIN.Value -= game.db.fruit[num].cost;
                    game.dataSave.coin = game.COIN.Value;
                    game.SaveProgress(game.dataSave);
                    RefreshFruitButton();
                    game.rxPopup.gameObject.SetActive(false);
                }).AddTo(game.adsDisposible);
            }
            else
            {
                // Popup mode 1 offers an ad; only the first result counts, and Finished grants
                // coinForAds and saves without unlocking anything.
                game.rxPopup.init(1, game.db.fruit[num].cost);
                game.rxPopup.getResult.Take(1).Where(r => r == ShowResult.Finished).Subscribe(ok =>
                {
                    game.COIN.Value += game.db.coinForAds;
                    game.dataSave.coin = game.COIN.Value;
                    game.SaveProgress(game.dataSave);
                    game.rxPopup.gameObject.SetActive(false);
                }).AddTo(game.adsDisposible);
            }
        }
    }

    void AddFruit(GameObject objPrefab, int num) //spawn тела
    {
        // Counted at spawn and decremented only when the fruit leaves the bounds, which caps live
        // fruits at maxFruitCount.
        currentFruitCount++;
        GameObject obj = Instantiate(objPrefab);
        obj.transform.SetParent(fruitTrans);
        // Scale and position are local to fruitTrans, so the fruit starts at that container's
        // origin.
        obj.transform.localScale = Vector3.one; // выносим из Задника (Root)
        obj.transform.localPosition = Vector3.zero; // размещаем по левому центру (Root pos)

        LPBody lpBody = obj.GetComponent<LPBody>();
        // Registers the body with the liquid physics manager so it interacts with the particles.
        lpBody.Initialise(liquidController.lpManager);

        FruitParticle fruitPart = obj.GetComponent<FruitParticle>();
        // Coin eligibility is set at spawn from the same 60% rule used in rx.
        fruitPart.isGetCoin = liquidController.currentParticleCount.Value >= liquidController.maxParticle * 0.6f;


        // After 2 s, the fruit counts as gone once |y| ≥ 13 or |x| ≥ 9. It frees a slot, pays its
        // coin value if eligible, marks that a coin fruit left, and deletes the body.
        Observable.Timer(TimeSpan.FromSeconds(2)).Subscribe(__ =>
        {
            obj.transform.ObserveEveryValueChanged(t => t.position).Subscribe(p =>
            {
                if (Mathf.Abs(p.y) >= 13 || Mathf.Abs(p.x) >= 9)
                {
                    currentFruitCount--;
                    if (fruitPart.isGetCoin)
                    {
                        game.COIN.Value += fruitPart.coin;
                        game.dataSave.coin = game.COIN.Value;
                        isFruitEmpty = false;
                    }
                    lpBody.Delete();
                }
            }).AddTo(dis);
        }).AddTo(dis);
        // Tied to both dis and the fruit object, so the impact-sound watcher stops on disable or
        // when the fruit is destroyed.
        var disSound = new CompositeDisposable().AddTo(dis).AddTo(obj);
        var oldPosition = obj.transform.position;
        Observable.Timer(TimeSpan.FromSeconds(0.3f)).Subscribe(__ =>
        {
            Observable.EveryFixedUpdate().Subscribe(_ =>
            {
                // A move of less than 0.2 in one fixed step below y 8 counts as landing. It plays
                // one sound (AnyEmpty for fruit indexes above 1, IceEmpty otherwise, Splash if
                // liquid is present), then clears disSound so it plays only once.
                if ((obj.transform.position - oldPosition).magnitude < 0.2f)
                {
                    if (obj.transform.position.y < 8)
                        if (liquidController.isEmpty.Value)
                        {
                            if (num > 1)
                                 AnyEmpty.PlayRandom();
                            else
                                 IceEmpty.PlayRandom();
                            disSound.Clear();
                        }
                        else
                        {
                            Splash.PlayRandom();
                            disSound.Clear();
                        }
                }
                oldPosition = obj.transform.position;
            }).AddTo(disSound);
        });
    }

    void MakeUpFruitPad()
    {
        // fruitID lists the button indexes to show. The loop then turns on random hidden buttons
        // until fruitCount are visible; for example, "0,3" with a count of 4 shows buttons 0 and 3
        // plus two random others.
        var splitText = IxbeVel.parseString(game.db.drinks[game.choose].fruitID, ",");
        var originalFruitCount = game.db.drinks[game.choose].fruitCount;
        for (int i = 0; i < fruitPadItemBtnL.Count; i++)
        {
            fruitPadItemBtnL[i].gameObject.SetActive(splitText.Any(x => Int32.Parse(x) == i));
        }
        for (int i = 0; i < originalFruitCount - splitText.Count; i++)
        {
            GameObject UIObj;
            do
            {
                UIObj = fruitPadItemBtnL[UnityEngine.Random.Range(0, fruitPadItemBtnL.Count)].gameObject;
            } while (UIObj.activeSelf);
            UIObj.SetActive(true);
        }
        // Pads with five or more fruits get the wide width of 649, the rest 405.
        if (originalFruitCount >= 5)
        {
            fruitsPadRect.sizeDelta = new Vector2(649,fruitsPadRect.sizeDelta.y);
        }
        else
        {
            fruitsPadRect.sizeDelta = new Vector2(405, fruitsPadRect.sizeDelta.y);
        }
    }

    void RefreshFruitButton()   //lots of fruits, which is not open, have the object of "Lock"
    {
        for (int i = 0; i < fruitPadItemBtnL.Count; i++)
        {
            // Проверяет, является ли набор удовлетворяет заданному условию.    
            if (game.dataSave.drinkLockList[game.choose].lockFruitId.Any(x => x == i))
            {
                // Each button's child named "lock" mirrors whether its index is in the chosen
                // drink's lock list.
                IxbeVel.findChildObj(fruitPadItemBtnL[i].transform, "lock").SetActive(true);
            }
            else
            {
                IxbeVel.findChildObj(fruitPadItemBtnL[i].transform, "lock").SetActive(false);
            }
        }
    }

    void SetStart()
    {
        isFruitEmpty = true;
        currentFruitCount = 0;
        // The object stays active and only the Text component toggles, so whyText.enabled can be
        // switched later.
        whyText.gameObject.SetActive(true);
        whyText.enabled = false;
    }
    //Shifting all the fruits, if any.
    public void SetEnd()
    {
        // Only dynamic bodies are deleted; other body types under fruitTrans remain.
        LPBody[] objArr = fruitTrans.GetComponentsInChildren<LPBody>();
        for (int i = 0; i < objArr.Length; i++)
        {
            if (objArr[i].BodyType == LPBodyTypes.Dynamic)
            {
                objArr[i].Delete();
            }
        }
        // Marks the liquid empty. OnDisable clears dis first, so this does not trigger the coin
        // reward or the hint.
        liquidController.isEmpty.Value = true;
    }

    void OnDisable()
    {
        // Must come before SetEnd, so that setting isEmpty and deleting bodies fire no
        // subscriptions.
        dis.Clear();
        SetEnd();
        if (liquidPhysicsObj) liquidPhysicsObj.SetActive(false);
        // Every sound fades over 0.2 s, then stops and gets its volume back for the next enable.
        Sounds.ToList().ForEach(s => s.DOFade(0, 0.2f).OnComplete(() =>
        {
            s.Stop();
            s.volume = 1;
        }));
        addFruitBtn.image.sprite = addFruitSpriteL[0];
        // Closing the pads runs the Start subscriptions, which hide the panels and play HidePad if
        // a pad was open.
        isFruitPad.Value = false;
        isSyropPad.Value = false;
    }
}
public static class Extension
{
    public static void PlayRandom(this AudioSource[] source)
    {
        // The integer Random.Range excludes its maximum, so every index of the array is possible.
        source[UnityEngine.Random.Range(0, source.Length)].Play();
    }
}
