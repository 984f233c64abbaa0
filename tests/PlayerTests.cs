/*
 * Runs the built player as a separate dotnet process, writes a command script to its standard
 * input and reads back all of its standard output. The test plays twice on one temporary data
 * folder, so what the first run saves is what the second run finds.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// The start program itself, as a player runs it twice on one data folder.
public class PlayerTests
{
    static string Play(string data, string commands)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true };
        // Both runs get the same folder through this variable; that shared folder is how coins and
        // unlocks carry over.
        info.Environment["DRINK_DATA"] = data;
        // The locale is fixed so the popup and labels come out in the English the assertions
        // expect.
        info.Environment["LC_ALL"] = "en_US.UTF-8";
        using var player = Process.Start(info);
        player.StandardInput.Write(commands);
        // Closing input ends the script; output is read to the end before waiting, so the player
        // never blocks on a full pipe.
        player.StandardInput.Close();
        var output = player.StandardOutput.ReadToEnd();
        player.WaitForExit();
        return output;
    }

    [Fact]
    public void TypedCommandsPlayAndASecondRunFindsTheProgress()
    {
        var data = Directory.CreateTempSubdirectory("drink").FullName;
        var first = Play(data, "show\ntap btnPlay\nwait 0.4\ntap btnShowAds\ntap Yes\ntap Milk\ntap Yes\nkey Escape\nwait 0.4\nkey Escape\ntap btnPlay\n");
        Assert.Contains("  SwitchSound: image sound_on", first);
        Assert.Contains("  SwitchVibro: image SwitchVibro RGBA(1, 1, 1, 1)", first);
        // The last Escape on the menu quits, and the trailing tap btnPlay must leave no echo after
        // it.
        Assert.EndsWith("> key Escape\nApplication.Quit", first.TrimEnd());
        var second = Play(data, "tap btnPlay\nwait 0.4\nshow\n");
        // 30 coins come from the ad watched in the first run (btnShowAds, then Yes).
        Assert.Contains("ChooseCoins: \"30\"", second);
        Assert.Contains("  Milk: image Milk RGBA(1, 1, 1, 1)\n  Mojito: image Mojito RGBA(1, 1, 1, 1)\n    lock:", second);
    }
}
