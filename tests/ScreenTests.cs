/*
 * Drives the loaded scene with taps, Escape presses and timed runs, then checks which screens
 * exist, the texts, the coin count and the DataSave stored under "data".
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : SceneTest
{
    /// <summary>
    /// Loaded anew on each access, so it shows what is on storage now.
    /// </summary>
    static DataSave Saved => (DataSave)PlayerPrefsSerializer.Load("data");
    static bool LockShown(string button) => IxbeVel.findChildObj(N(button).transform, "lock").activeSelf;

    [Fact]
    public void FirstLaunchSavesProgressThatARestartReads()
    {
        // A first launch already writes a save: 0 coins, the first two drinks open, and every
        // drink listing fruits 2 and 3 as locked.
        var saved = Saved;
        Assert.Equal(0, saved.coin);
        Assert.Equal(new[] { false, false, true, true }, saved.drinkLockList.Select(d => d.isLock));
        Assert.All(saved.drinkLockList, d => Assert.Equal(new[] { 2, 3 }, d.lockFruitId));

        saved.coin = 7;
        saved.drinkLockList[2].isLock = false;
        // The edited save is written and then read back by Restart.
        PlayerPrefsSerializer.Save("data", saved);
        Restart();
        Assert.Equal(7, Coins);
        Tap("btnPlay", 0.4f);
        Assert.False(LockShown("Milk"));
        Assert.True(LockShown("Mojito"));
    }

    [Fact]
    public void ButtonsAndEscapeMoveBetweenScreens()
    {
        Tap("btnPlay", 0.4f);
        Assert.False(N("Menu"));
        Assert.Equal(1, N("Choose").GetComponent<CanvasGroup>().alpha);
        Tap("btnShowAds");
        Game.COIN.Value = 5;
        // Escape closes the popup and Choose together and returns to Menu; the coins set just
        // before are found in the save.
        Input.Press(KeyCode.Escape);
        Engine.Run(0.4f);
        Assert.True(N("Menu"));
        Assert.False(N("Choose") || N("Popup"));
        Assert.Equal(5, Saved.coin);

        Tap("btnPlay", 0.4f);
        Tap("Cola", 0.4f);
        Assert.True(N("Game"));
        Input.Press(KeyCode.Escape);
        Engine.Run(0.4f);
        Assert.True(N("Menu"));
        Assert.False(N("Game"));
        Tap("btnPlay", 0.4f);
        Tap("btnBack2", 0.4f);
        Assert.True(N("Menu"));
        Assert.False(Engine.quit);
        // Escape on Menu quits after a single frame.
        Input.Press(KeyCode.Escape);
        Engine.Frame();
        Assert.True(Engine.quit);
    }

    [Fact]
    public void AnUnlockedDrinkOpensTheGameWithItsColourAndFruit()
    {
        Tap("btnPlay", 0.4f);
        // 1.5 seconds lets the particles spawn, so their colour can be checked.
        Tap("Orange", 1.5f);
        var orange = Game.db.drinks[1].color;
        Assert.All(GameObject.FindGameObjectsWithTag("ParticleSpawner"), s => Assert.Equal(orange, s.GetComponent<LPParticleGroup>()._Color));
        Assert.Contains(C<LPParticleSystem>().Particles, p => p.color == orange);
        Tap("btnAddFruit");
        // Three of Fruit0 to Fruit3 are shown; Fruit1 is open and Fruit2 locked, matching the
        // locked fruit ids 2 and 3.
        var shown = Enumerable.Range(0, 4).Where(i => N("Fruit" + i)).ToArray();
        Assert.Equal(3, shown.Length);
        Assert.Contains(1, shown);
        Assert.Contains(2, shown);
        Assert.False(LockShown("Fruit1"));
        Assert.True(LockShown("Fruit2"));
    }

    [Fact]
    public void ALockedDrinkOpensByAdAndStaysLockedOnNo()
    {
        Tap("btnPlay", 0.4f);
        Tap("Milk");
        Assert.Equal("Open new element for viewing ads?", N("PopupMessage").GetComponent<Text>().text);
        Tap("No");
        Assert.False(N("Popup"));
        // Tapping No keeps the lock both on screen and in the save.
        Assert.True(LockShown("Milk") && Saved.drinkLockList[2].isLock);
        Tap("Milk");
        Tap("Yes");
        Assert.False(N("Popup"));
        Assert.False(LockShown("Milk"));
        Assert.True(N("Choose"));
        // After a restart Milk stays open and leads to Game, so the unlock was saved.
        Restart();
        Tap("btnPlay", 0.4f);
        Assert.False(LockShown("Milk"));
        Tap("Milk", 0.4f);
        Assert.True(N("Game"));
    }

    [Fact]
    public void AnAdPaysCoinsOnlyWhenWatched()
    {
        Tap("btnPlay", 0.4f);
        Tap("btnShowAds");
        Assert.Equal("View ads and get <b>30</b> coins?", N("PopupMessage").GetComponent<Text>().text);
        Tap("No");
        Assert.Equal(0, Coins);
        Tap("btnShowAds");
        Tap("Yes");
        Assert.Equal(30, Coins);
        Assert.Equal(30, Saved.coin);
        // The ad is shown by writing to the console that the test captures.
        Assert.Contains("[Ads] showing", output.ToString());
    }

    [Fact]
    public void TheCounterShowsTheCoins()
    {
        Tap("btnPlay", 0.4f);
        Tap("Cola", 0.4f);
        // The counter follows COIN without a tap; Choose shows the same value later.
        Game.COIN.Value = 12;
        Assert.Equal("12", N("GameCoins").GetComponent<Text>().text);
        Tap("btnBack", 0.4f);
        Tap("btnPlay", 0.4f);
        Assert.Equal("12", N("ChooseCoins").GetComponent<Text>().text);
    }

    [Fact]
    public void LinksOpenAndTheLicenceShowsAndHides()
    {
        Tap("btnMoreGames");
        Tap("btnPolicy");
        Assert.Contains("OpenURL: https://example.com/more-games", output.ToString());
        Assert.Contains("OpenURL: https://example.com/privacy-policy", output.ToString());
        Tap("btnLicension");
        Assert.True(N("Licension"));
        // Tapping the licence panel itself hides it.
        Tap("Licension");
        Assert.False(N("Licension"));
    }
}
