/*
 * Plays the pouring game through taps and tilts: pouring up to the particle count, emptying the
 * glass for coins, the fruit and syrup pads, buying locked items, and leaving the game. Tilt sets
 * Input.acceleration and then runs for a while. The particle count is read from the liquid
 * manager's first particle system only.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : SceneTest
{
    static GameMode Mode => Game.gameMode;
    static LiquidController Liquid => Mode.liquidController;
    /// <summary>
    /// Only ParticleSystems[0] is counted, and syrup particles are counted there as well.
    /// </summary>
    static int Count => Liquid.lpManager.ParticleSystems[0].Particles.Count;
    static Transform Fruits => Mode.fruitTrans;

    static void Enter(string drink = "Cola", float seconds = 0.6f) { Tap("btnPlay", 0.4f); Tap(drink, seconds); }
    static void Tilt(float x, float y, float seconds) { Input.acceleration = new Vector3(x, y, 0); Engine.Run(seconds); }
    /// <summary>
    /// Tilting forward and then back is what the tests use to pour out every particle. Each test
    /// that calls Empty expects a count of 0 afterwards.
    /// </summary>
    static void Empty() { Tilt(0.2f, 1, 3); Tilt(0.01f, -1, 0.5f); }

    [Fact]
    public void TheDrinkPoursUntilTheCountThenEmptiesForCoinsAndAShakeRepours()
    {
        Enter();
        Assert.True(Liquid.isPour.Value);
        // With the default spawner rates, 4.5 s is enough to reach maxParticle and stop pouring.
        Engine.Run(4.5f);
        Assert.False(Liquid.isPour.Value);
        Assert.True(Liquid.currentParticleCount.Value >= Liquid.maxParticle);
        Assert.True(Liquid.isFull.Value);
        Empty();
        Assert.Equal(0, Count);
        Assert.True(Liquid.isEmpty.Value);
        // Emptying a full glass with no fruit in it pays 3 coins.
        Assert.Equal(3, Coins);
        Assert.True(N("WhyText").GetComponent<Text>().enabled);
        // A sharp tilt to x 2 starts pouring again.
        Tilt(2, -1, 0.2f);
        Assert.True(Liquid.isPour.Value);
    }

    [Fact]
    public void PouringStopsAfterFiveSeconds()
    {
        // At rate 20 the glass cannot fill within 5 s, so pouring must stop on time alone, between
        // 4.5 s and 5 s, with at least 100 particles but fewer than maxParticle.
        foreach (var s in Liquid.particleSpawnerL) s.rate = 20;
        Enter();
        Engine.Run(4.5f);
        Assert.True(Liquid.isPour.Value);
        Engine.Run(0.5f);
        Assert.False(Liquid.isPour.Value);
        Assert.InRange(Count, 100, Liquid.maxParticle - 1);
    }

    [Fact]
    public void FruitAndSyrupPadsExcludeEachOther()
    {
        Enter();
        Tap("btnAddFruit");
        Assert.True(N("FruitPad"));
        Assert.Equal("fruit_open", N("btnAddFruit").GetComponent<Image>().sprite.name);
        Tap("btnAddSyrop");
        Assert.True(N("SyropPad"));
        Assert.False(N("FruitPad"));
        Assert.Equal("fruit_closed", N("btnAddFruit").GetComponent<Image>().sprite.name);
        Tap("btnAddSyrop");
        Assert.False(N("SyropPad") || N("FruitPad"));
    }

    [Fact]
    public void FruitGoesInUpToEightAndPaysWhenItLeavesAFilledGlass()
    {
        Enter("Cola", 5);
        Tap("btnAddFruit");
        // Ten taps, but no more than eight fruit may go in.
        for (int i = 0; i < 10; i++) Tap("Fruit0");
        Assert.Equal(8, Mode.currentFruitCount);
        Assert.Equal(8, Fruits.childCount);
        Engine.Run(2);
        Empty();
        Assert.Equal(0, Fruits.childCount);
        Assert.Equal(0, Mode.currentFruitCount);
        // Eight fruit in a filled glass give 9 coins here, against 3 for an emptied glass without
        // fruit.
        Assert.Equal(8 + 1, Coins);
    }

    [Fact]
    public void FruitLeavingAnEmptyGlassPaysNothing()
    {
        Enter("Cola", 0.1f);
        Tap("btnAddFruit");
        Tap("Fruit1");
        // The glass is tipped before it has filled, so the fruit that falls out pays 0.
        Tilt(0.2f, 1, 2.5f);
        Assert.Equal(0, Fruits.childCount);
        Assert.Equal(0, Coins);
    }

    [Fact]
    public void ALockedFruitIsBoughtWithCoinsOrAnAdWhenShort()
    {
        Enter("Orange");
        Tap("btnAddFruit");
        Tap("Fruit2");
        // With 0 coins the price of 20 is short, so the popup offers 30 coins for an ad. The ad
        // stub always reports a finished view, so Yes gives 30 and no fruit.
        Assert.Equal("Not enough <b>20</b> coins.\nView ads and get <b>30</b> coins?", N("PopupMessage").GetComponent<Text>().text);
        Tap("Yes");
        Assert.Equal(30, Coins);
        Assert.Equal(0, Fruits.childCount);
        Tap("Fruit2");
        Tap("No");
        Assert.Equal(30, Coins);
        // With 30 coins the popup offers the purchase, and Yes leaves 30 - 20 = 10.
        Tap("Fruit2");
        Assert.Equal("Buy the selected item for <b>20</b> coins?", N("PopupMessage").GetComponent<Text>().text);
        Tap("Yes");
        Assert.Equal(10, Coins);
        Assert.False(N("Popup"));
        Assert.False(IxbeVel.findChildObj(N("Fruit2").transform, "lock").activeSelf);
        // The purchase is saved: the coin value is 10 and every drink's lockFruitId list is { 3 }.
        var saved = (DataSave)PlayerPrefsSerializer.Load("data");
        Assert.Equal(10, saved.coin);
        Assert.All(saved.drinkLockList, d => Assert.Equal(new[] { 3 }, d.lockFruitId));
        Tap("Fruit2");
        Assert.Equal(1, Fruits.childCount);
        // Syrop1 is unlocked by an ad and not with coins, so the balance stays 10.
        Tap("btnAddSyrop", 0.1f);
        Tap("Syrop1");
        Tap("Yes");
        Assert.Equal(10, Coins);
    }

    [Fact]
    public void SyrupsUnlockByAdAndPourWhileHeld()
    {
        Enter("Cola", 6);
        Tap("btnAddSyrop");
        var red = N("Syrop0").GetComponent<Syrop>().color;
        // Holding the pad for 0.5 s must add at least 15 particles of its colour and play the
        // SyropIn sound.
        Assert.True(Engine.Down(N("Syrop0")));
        Engine.Run(0.5f);
        Assert.True(Liquid.lpManager.ParticleSystems[0].Particles.Count(p => p.color == red) >= 15);
        Assert.True(GameObject.FindGameObjectWithTag("SyropIn").GetComponent<AudioSource>().isPlaying);
        // After the release and one frame, the count must stay the same for a whole second, so
        // pouring ends on release.
        Engine.Up(N("Syrop0"));
        Engine.Frame();
        var count = Count;
        Engine.Run(1);
        Assert.Equal(count, Count);

        // A locked syrup asks for an ad. No keeps the lock, Yes removes it and saves 1 under the
        // pad's name.
        Tap("Syrop1");
        Assert.Equal("Open new element for viewing ads?", N("PopupMessage").GetComponent<Text>().text);
        Tap("No");
        Assert.True(N("Syrop1Lock"));
        Tap("Syrop1");
        Tap("Yes");
        Assert.False(N("Syrop1Lock"));
        Assert.Equal(1, PlayerPrefs.GetInt("Syrop1"));
        var blue = N("Syrop1").GetComponent<Syrop>().color;
        Engine.Down(N("Syrop1"));
        Engine.Run(0.5f);
        Assert.Contains(Liquid.lpManager.ParticleSystems[0].Particles, p => p.color == blue);
    }

    [Fact]
    public void LeavingTheGameDeletesFruitAndClosesPads()
    {
        Enter("Cola", 5);
        Tap("btnAddFruit");
        Tap("Fruit0");
        Tap("Fruit1");
        Tap("btnBack", 0.4f);
        // Leaving with fruit in the glass must log no MissingReferenceException. It must also
        // remove the fruit and the Liquid object and close both pads.
        Assert.DoesNotContain("MissingReferenceException", output.ToString());
        Assert.Equal(0, Fruits.childCount);
        Assert.False(Mode.isFruitPad.Value || Mode.isSyropPad.Value);
        Assert.False(N("Liquid"));
        Assert.Equal(0, Count);
    }
}
