/*
 * Holds four app settings as shared reactive flags. The static constructor subscribes to each one,
 * which loads it from PlayerPrefs and then writes it back on every change. Camera and light are
 * kept from both being on.
 */
using UnityEngine;
using System;
using UniRx;
using Object = UnityEngine.Object;
using System.Linq;

/// <summary>
/// Общий класс для сохранения всех настроек приложения.
/// </summary>
public class Preferences
{
    /// <summary>
    /// Звук включен-выключен.
    /// </summary>
    public static BoolReactiveProperty soundEnabled = new BoolReactiveProperty(true);

    /// <summary>
    /// Вибрация включена-выключена.
    /// </summary>
    public static BoolReactiveProperty vibrationEnabled = new BoolReactiveProperty(true);

    /// <summary>
    /// Камера включена-выключена.
    /// </summary>
    public static BoolReactiveProperty cameraEnabled = new BoolReactiveProperty(false);

    /// <summary>
    /// Фонарик включен-выключен.
    /// </summary>
    public static BoolReactiveProperty lightEnabled = new BoolReactiveProperty(true);

    static Preferences()
    {
        // DoOnSubscribe sets the stored value before the subscription starts, so that value is the
        // first one written back.
        soundEnabled.DoOnSubscribe(() => soundEnabled.Value = PlayerPrefs.GetInt("SoundEnabled", 1) > 0)
            .Select(b => b ? 1 : 0).Subscribe(i => PlayerPrefs.SetInt("SoundEnabled", i));
        vibrationEnabled.DoOnSubscribe(() => vibrationEnabled.Value = PlayerPrefs.GetInt("VibrationEnabled", 1) > 0)
            .Select(b => b ? 1 : 0).Subscribe(i => PlayerPrefs.SetInt("VibrationEnabled", i));

        // Turning either camera or light on switches the other off. ReactiveProperty emits only on
        // a change, so the cross-updates stop. When both are stored as 1, camera loads first and
        // turns light off, then light reloads as 1 and turns camera off, so light wins.
        cameraEnabled.DoOnSubscribe(() => cameraEnabled.Value = PlayerPrefs.GetInt("CameraEnabled", 0) > 0)
            .Select(b => b ? 1 : 0).Subscribe(i =>
            {
                PlayerPrefs.SetInt("CameraEnabled", i);
                lightEnabled.Value = lightEnabled.Value & !cameraEnabled.Value;
            });
        lightEnabled.DoOnSubscribe(() => lightEnabled.Value = PlayerPrefs.GetInt("LightEnabled", 1) > 0)
            .Select(b => b ? 1 : 0).Subscribe(i =>
            {
                PlayerPrefs.SetInt("LightEnabled", i);
                cameraEnabled.Value = cameraEnabled.Value & !lightEnabled.Value;
            });
    }
}
