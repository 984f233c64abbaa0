/*
 * Binds a button to one of the shared Preferences flags chosen by type. A click toggles the flag,
 * and its value is shown as a sprite or a tint. The subscriptions last from enable to disable.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// позволяет прослушивать клик по кнопке и менять вспомогательную картинке 
/// на кнопке между двумя другими (вкл/выкл)
/// </summary>
public class VButtonSwitch : MonoBehaviour
{
    public enum ButtonType
    {
        sound, camera, vibro, light
    }

    public ButtonType type;

    /// <summary>
    /// спрайты, которые "показать" при переключении между вкл-выкл
    /// </summary>
    public List<Sprite> spriteList;

    /// <summary>
    /// объект с картинкой
    /// </summary>
    private Button btn;

    private CompositeDisposable dis;

    void OnEnable()
    {
        // A fresh container is made on each enable, and OnDisable clears it, so handlers don't
        // pile up over repeated enables.
        dis = new CompositeDisposable();
        btn = GetComponent<Button>();

        if (type == ButtonType.sound)
        {
            rxBtn(Preferences.soundEnabled);
        }
        else if (type == ButtonType.camera)
        {
            rxBtn(Preferences.cameraEnabled);
        }
        else if (type == ButtonType.vibro)
        {
            rxBtn(Preferences.vibrationEnabled);
        }
        else if (type == ButtonType.light)
        {
           rxBtn(Preferences.lightEnabled);
        }
    }


    void rxBtn(BoolReactiveProperty typeEnable)
    {
        btn.OnClickAsObservable().Subscribe(_ =>
        {
            VSound.Tap();
            typeEnable.Value = !typeEnable.Value;
        }).AddTo(dis);

        // This runs at once with the current value, so the icon matches on enable. On picks
        // spriteList[1] and off picks [0]. With fewer than two sprites, the image is tinted grey
        // (0.5) when off.
        typeEnable.Subscribe(b =>
        {
            if (spriteList.Count > 1)
            {
                btn.image.sprite = spriteList[b ? 1 : 0];
            }
            else
            {
                btn.image.color = new Color(b ? 1 : 0.5f, b ? 1 : 0.5f, b ? 1 : 0.5f);
            }
        }).AddTo(dis);
    }

    void OnDisable()
    {
        dis.Clear();
    }
}
