/*
 * Строки интерфейса по ключу: на русском, когда язык системы русский (как выбирают RxPopup и
 * LocalizeText), иначе на английском.
 */
using UnityEngine;
using System.Collections.Generic;

public static class LanguageController {
    static readonly Dictionary<string, string> en = new Dictionary<string, string> {
        { "iplay", "I play" },
        { "inapp", "in the app" },
        { "app_name", "Drink" },
        { "saved", "Image saved" },
    };
    static readonly Dictionary<string, string> ru = new Dictionary<string, string> {
        { "iplay", "Я играю" },
        { "inapp", "в приложении" },
        { "app_name", "Напиток" },
        { "saved", "Изображение сохранено" },
    };

    public static string GetString (string key) {
        return (Application.systemLanguage==SystemLanguage.Russian ? ru : en)[key];
    }
}
