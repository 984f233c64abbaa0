/*
 * Checks IxbeVel's string splitting and child helpers, the popup's texts, PlayerPrefsSerializer
 * and Preferences, each inside the scene that SceneTest loads.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class IxbeVelTests : SceneTest
{
    [Fact]
    public void ParseStringSplitsOnTheSeparatorSkippingLeadingSpaces()
    {
        // Leading spaces are dropped but trailing ones stay, so " 2 " becomes "2 ".
        Assert.Equal(new List<string> { "1", "2 ", "3" }, IxbeVel.parseString(" 1, 2 ,3", ","));
        // With no separator given, "|" is the one used.
        Assert.Equal(new List<string> { "a", "b" }, IxbeVel.parseString("a|b"));
    }

    [Fact]
    public void ParseStringOfAnEmptySourceLogsAnErrorAndGivesNothing()
    {
        var logged = new List<LogType>();
        // The handler collects the level of every log, so the error logged for the empty source
        // can be found.
        Application.logMessageReceived += (m, s, t) => logged.Add(t);
        Assert.Empty(IxbeVel.parseString(""));
        Assert.Contains(LogType.Error, logged);
    }
}

public class HelperTests : SceneTest
{
    [Fact]
    public void FindChildObjSearchesInactiveChildren()
    {
        var canvas = N("Canvas").transform;
        Assert.Equal("Mojito", IxbeVel.findChildObj(canvas, "Mojito").name);
        // Mojito is inactive, so GameObject.Find misses it while findChildObj still reaches it.
        Assert.False(N("Mojito"));
        Assert.Null(IxbeVel.findChildObj(canvas, "Nothing"));
    }

    [Fact]
    public void DestroyAllChildSparesTheExceptedOne()
    {
        var pad = IxbeVel.findChildObj(N("Canvas").transform, "FruitPad").transform;
        IxbeVel.destroyAllChild(pad, "Fruit1");
        // The removal only shows after a frame, so childCount is read after Engine.Frame.
        Engine.Frame();
        Assert.Equal(1, pad.childCount);
        Assert.Equal("Fruit1", pad.GetChild(0).name);
        IxbeVel.destroyAllChild(pad);
        Engine.Frame();
        Assert.Equal(0, pad.childCount);
    }

    [Fact]
    public void SpawnObjCopiesUnderTheParentAtLocalOrWorldPlaces()
    {
        var prefab = Game.db.fruit[0].prefabObjList[0];
        var parent = N("Menu").transform;
        var local = IxbeVel.spawnObj(prefab, parent, new Vector3(1, 2, 0), new Vector3(2, 2, 2), true);
        Assert.Same(parent, local.transform.parent);
        Assert.Equal(new Vector3(1, 2, 0), local.transform.localPosition);
        Assert.Equal(new Vector3(2, 2, 2), local.transform.localScale);
        Assert.True(local.GetComponent<LPBody>() && local.activeInHierarchy);
        var world = IxbeVel.spawnObj(prefab, parent, new Vector3(1, 2, 0), Vector3.one, false);
        Assert.Equal(new Vector3(1, 2, 0), world.transform.position);
        // With no position given, the copy sits at local zero.
        var plain = IxbeVel.spawnObj(prefab, parent);
        Assert.Equal(Vector3.zero, plain.transform.localPosition);
    }

    [Fact]
    public void PopupMessagesForEachTypeInBothLanguages()
    {
        // With 5 coins and a price of 50, the shortfall message reads 50 - 5 = 45.
        Game.COIN.Value = 5;
        var popup = Game.rxPopup;
        // Each call sets the popup up for one message type at price 50 and returns the text shown.
        string Message(int type) { popup.init(type, 50); return popup.messageText.text; }
        Assert.Equal(new[] {
            "View ads and get <b>30</b> coins?",
            "Not enough <b>45</b> coins.\nView ads and get <b>30</b> coins?",
            "Buy the selected item for <b>50</b> coins?",
            "Open new element for viewing ads?" }, Enumerable.Range(0, 4).Select(Message));
        // Setting up the popup leaves the OK flag unset.
        Assert.False(popup.isPressedOkBtn.Value);
        var culture = CultureInfo.CurrentUICulture;
        // The messages follow CurrentUICulture; the old culture is restored in finally so later
        // tests see English again.
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        try
        {
            Assert.Equal(new[] {
                "Посмотреть рекламу и получить <b>30</b> монет?",
                "Не хватает <b>45</b> монет.\nПосмотреть рекламу и получить <b>30</b> монет?",
                "Купить выбранный элемент за <b>50</b> монет?",
                "Открыть новый элемент за просмотр рекламы?" }, Enumerable.Range(0, 4).Select(Message));
            Assert.Equal("НЕТ", popup.noText.text);
        }
        finally { CultureInfo.CurrentUICulture = culture; }
    }

    [Serializable]
    class Marker { public int x; }

    [Fact]
    public void PlayerPrefsSerializerRoundTripsAndMissesCleanly()
    {
        PlayerPrefsSerializer.Save("marker", new Marker { x = 4 });
        Assert.Equal(4, ((Marker)PlayerPrefsSerializer.Load("marker")).x);
        Assert.Equal(4, ((Marker)PlayerPrefsSerializer.Load<Marker>("marker")).x);
        // A missing key gives null rather than throwing, for both the plain and the generic Load.
        Assert.Null(PlayerPrefsSerializer.Load("missing"));
        Assert.Null(PlayerPrefsSerializer.Load<Marker>("missing"));
        // The value still loads after PlayerPrefs.Reload, so Save does more than keep it in
        // memory.
        PlayerPrefs.Reload();
        Assert.Equal(4, ((Marker)PlayerPrefsSerializer.Load("marker")).x);
    }

    [Fact]
    public void PreferencesPersistAndCameraExcludesLight()
    {
        Preferences.soundEnabled.Value = false;
        Preferences.vibrationEnabled.Value = false;
        Preferences.cameraEnabled.Value = true;
        Assert.False(Preferences.lightEnabled.Value);
        Assert.Equal((0, 0, 1, 0), (PlayerPrefs.GetInt("SoundEnabled"), PlayerPrefs.GetInt("VibrationEnabled"), PlayerPrefs.GetInt("CameraEnabled"), PlayerPrefs.GetInt("LightEnabled")));
        Preferences.lightEnabled.Value = true;
        Assert.False(Preferences.cameraEnabled.Value);
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("LightEnabled"), PlayerPrefs.GetInt("CameraEnabled")));
    }
}
