/*
 * Checks single game components in the running scene: the idle menu animations, the log console,
 * the self-removing banner, the tracking camera, the shaped hit test of the bottle button and the
 * VSound helper. Each test moves time with Engine.Frame or Engine.Run, taps through the SceneTest
 * helpers, and then asserts on the state of objects looked up by name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : SceneTest
{
    [Fact]
    public void IdleAnimationsRun()
    {
        var eyes = new List<string>();
        var ledAlpha = new List<float>();
        float sunStart = N("Sun").transform.localEulerAngles.z;
        bool handMoved = false, glareRose = false;
        // Every one of the 300 frames is sampled, so a short state such as closed eyes, a dimmed
        // LED or a glare above y -960 is still caught.
        for (int i = 0; i < 300; i++)
        {
            Engine.Frame();
            eyes.Add(N("Eyes").GetComponent<Image>().sprite.name);
            ledAlpha.Add(N("LED0").GetComponent<Image>().color.a);
            handMoved |= N("Hand").transform.localEulerAngles.z != 0;
            // Each of Glare0 to Glare2 is tested for existence before its position is read.
            glareRose |= Enumerable.Range(0, 3).Any(g => N("Glare" + g) && N("Glare" + g).transform.localPosition.y > -960);
        }
        var closed = eyes.IndexOf("eyes_closed");
        // The eyes must close on some frame and open again on a later one, which is a blink and
        // not one fixed sprite.
        Assert.True(closed >= 0 && eyes.Skip(closed).Contains("eyes_open"));
        // Over the 300 frames the sun must turn by more than 100 degrees, with its z angle
        // decreasing.
        Assert.True(N("Sun").transform.localEulerAngles.z < sunStart - 100);
        Assert.True(handMoved && glareRose);
        var sun = N("Sun").transform;
        // Opening the play menu must freeze the sun's angle for a whole second, and going back
        // must make it turn again.
        Tap("btnPlay", 0.4f);
        var paused = sun.localEulerAngles.z;
        Engine.Run(1);
        Assert.Equal(paused, sun.localEulerAngles.z);
        Tap("btnBack2", 0.5f);
        Assert.True(sun.localEulerAngles.z < paused);
        var low = ledAlpha.FindIndex(a => a < 0.3f);
        // The LED must fall below alpha 0.3 and reach above 0.95 later on, which is a fade out and
        // back in.
        Assert.True(low >= 0 && ledAlpha.Skip(low).Max() > 0.95f);
    }

    [Fact]
    public void TheLogConsoleShowsColouredLinesFpsAndSizeThenHidesAndClears()
    {
        var group = N("Log").GetComponent<CanvasGroup>();
        Assert.Equal(0, group.alpha);
        Tap("LogButton");
        Assert.Equal(1, group.alpha);
        Debug.LogError("broken");
        Debug.LogWarning("careful");
        var text = N("LogText").GetComponent<Text>();
        // Errors are coloured #FF3333 and warnings #FFFF88, and each starts on a new line.
        Assert.EndsWith("\n<color=#FF3333>broken</color>\n<color=#FFFF88>careful</color>", text.text);
        // Sixty lines of 99 characters come to about 6000 characters with their newlines, so the
        // text must be cut to exactly 4000 while the newest line stays at the end.
        for (int i = 0; i < 60; i++) Debug.Log(new string('x', 99));
        Debug.LogError("latest");
        Assert.EndsWith("\n<color=#FF3333>latest</color>", text.text);
        Assert.Equal(4000, text.text.Length);
        Engine.Run(1);
        // After one second of run time, the Fps label must read an integer from 45 to 55.
        Assert.InRange(int.Parse(N("Fps").GetComponent<Text>().text), 45, 55);
        // The size slider at its top value of 1 must give a font size of 45.
        N("LogSize").GetComponent<Slider>().value = 1;
        Assert.Equal(45, text.fontSize);
        Tap("LogClean");
        Assert.Equal("", text.text);
        Tap("LogButton");
        Assert.Equal(0, group.alpha);
    }

    [Fact]
    public void TheBannerDestroysItself()
    {
        Assert.Null(C<AdsBannerDestroy>());
        Assert.False(N("Banner"));
    }

    [Fact]
    public void TheTrackingCameraCopiesItsParentAndScalesTheQuad()
    {
        var main = N("MainCamera").GetComponent<Camera>();
        main.aspect = 0.5f;
        main.orthographicSize = 6;
        Engine.Frame();
        var track = N("TrackCamera").GetComponent<Camera>();
        Assert.Equal((0.5f, 6f), (track.aspect, track.orthographicSize));
        // The quad's scale follows the camera's view: height 2 × 6 = 12 and width 12 × 0.5 = 6.
        Assert.Equal(new Vector3(6, 12, 1), N("Quad").transform.localScale);
    }

    [Fact]
    public void TheCustomShapeButtonRefusesTransparentPixels()
    {
        Tap("btnPlay", 0.4f);
        Tap("Cola", 0.4f);
        var bottle = N("Bottle");
        Assert.True(Engine.Tap(bottle));
        // A point 40 units left of the centre lands on a transparent pixel, so the tap is refused.
        Assert.False(Engine.Tap(bottle, new Vector2(-40, 0)));
        var image = bottle.GetComponent<Image>();
        // With a sliced sprite that has borders of 4 on the left and right, the same point hits,
        // but 48 units to either side still misses.
        image.type = Image.Type.Sliced;
        image.sprite = Sprite.Create(image.sprite.texture, image.sprite.textureRect, new Vector2(0.5f, 0.5f), 100, 0, SpriteMeshType.Tight, new Vector4(4, 0, 4, 0));
        Assert.True(Engine.Tap(bottle, new Vector2(-40, 0)));
        Assert.False(Engine.Tap(bottle, new Vector2(-48, 0)));
        Assert.False(Engine.Tap(bottle, new Vector2(48, 0)));

        // Apply(false, true) makes the texture unreadable. The hit test then fails and logs an
        // error, and one frame later the component is gone, so any point is accepted.
        image.sprite.texture.Apply(false, true);
        Assert.False(Engine.Tap(bottle));
        Assert.Contains("Mask texture not readable", output.ToString());
        Engine.Frame();
        Assert.Null(bottle.GetComponent<CustomShapeButton>());
        Assert.True(Engine.Tap(bottle, new Vector2(-48, 0)));
    }

    [Fact]
    public void VSoundPlaysStopsPausesAndSetsVolumeByName()
    {
        VSound.Play("bell");
        Assert.True(VSound.IsPlaying("bell"));
        VSound.Pause("bell");
        Assert.False(VSound.IsPlaying("bell"));
        VSound.Play("bell");
        Assert.True(VSound.IsPlaying("bell"));
        // After 1.1 s of run time, the bell played once must have finished.
        Engine.Run(1.1f);
        Assert.False(VSound.IsPlaying("bell"));
        // The volume goes to sounds that are already playing and is stored in PlayerPrefs. The
        // looped rain must still be playing 2 s later.
        VSound.PlayLoop("rain");
        VSound.volume = 0.5f;
        Assert.Equal(0.5f, N("rain").GetComponent<AudioSource>().volume);
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("soundvolume"));
        Engine.Run(2);
        Assert.True(VSound.IsPlaying("rain"));
        VSound.Stop("rain");
        Assert.False(VSound.IsPlaying("rain"));
        VSound.PlayLoop("rain");
        VSound.StopAllSounds();
        Assert.False(VSound.IsPlaying("rain"));
        // After one frame, DestroyAllSounds removes the rain and bell objects but leaves
        // click_menu.
        VSound.DestroyAllSounds();
        Engine.Frame();
        Assert.False(N("rain") || N("bell"));
        Assert.True(N("click_menu"));
    }
}
