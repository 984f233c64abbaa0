using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using UniRx; 
using UniRx.Triggers; 
using UnityEngine.Advertisements;
using DG.Tweening;

/// <summary>
/// Keeps a button locked until an unlock, then spawns particles of the set color and plays a shared
/// sound while it is held. The sound fades out on release.
/// </summary>
public class Syrop : MonoBehaviour
{
    public Button button;
    public LPParticleSpawner spawner;
    public Color color;
    public Image _lock;

    private static AudioSource _inSound;
    /// <summary>
    /// Found once by tag and cached in a static shared by every instance.
    /// </summary>
    private static AudioSource inSound
    {
        get
        {
            if (_inSound == null) _inSound = GameObject.FindGameObjectWithTag("SyropIn").GetComponent<AudioSource>();
            return _inSound;
        }
    }

    void Start()
    {
        spawner.GetComponent<LPParticleGroupBox>()._Color = color;

        // Each click opens the popup and waits for its first result. Only ShowResult.Finished
        // saves the unlock under this object's name. StartWith lets a saved unlock, or a lock
        // already hidden, pass at once, and Take(1) ends the chain after the first unlock.
        button.OnClickAsObservable()
            .Do(_ => Game.instance.rxPopup.init(3, 0))
            .SelectMany(__ => Game.instance.rxPopup.getResult.Take(1)
                .Do(_ => Game.instance.rxPopup.gameObject.SetActive(false))
                .Where(r => r == ShowResult.Finished)
                .Do(_ => PlayerPrefs.SetInt(gameObject.name, 1))
                .Select(_ => true))
            .StartWith(PlayerPrefs.GetInt(gameObject.name, 0) == 1 || !_lock.gameObject.activeSelf)
            .Where(unlock => unlock)
            .Take(1)
            .Do(_ => _lock.gameObject.SetActive(false))
            .Subscribe(__ =>
            {
                // Press and release handlers are attached only once the button is unlocked.
                button.OnPointerDownAsObservable().Subscribe(_ =>
                {
                    spawner.StartSpawning();
                    inSound.Play();
                });


                button.OnPointerUpAsObservable().Subscribe(_ =>
                {
                    spawner.StopSpawning();
                    // The sound fades over 0.1 s, then it is stopped and its volume is restored to
                    // 1 for the next press.
                    inSound.DOFade(0, 0.1f).OnComplete(() =>
                    {
                        inSound.Stop();
                        inSound.volume = 1f;
                    });
                });
            });
    }
}
