/*
 * Drives the parts of the game that face the device: the settings switches, the camera background
 * and its permission, sharing and saving a screenshot, Android alerts and preferences, debug keys
 * for gravity, and Russian texts. Results are read from object state and preferences, and from the
 * output that the plug-in stubs print.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DeviceTests : SceneTest
{
    /// <summary>
    /// Taps btnPlay and then Cola, the way in for tests that need the game screen.
    /// </summary>
    static void Enter() { Tap("btnPlay", 0.4f); Tap("Cola", 0.4f); }

    [Fact]
    public void SwitchesToggleSoundVibroAndCameraOrLight()
    {
        // Turning sound off must mute VSound and the AudioSource tagged Click and swap the switch
        // sprite. btnSound turns sound back on.
        Tap("SwitchSound");
        Assert.False(Preferences.soundEnabled.Value);
        Assert.True(VSound.mute);
        Assert.True(GameObject.FindGameObjectWithTag("Click").GetComponent<AudioSource>().mute);
        Assert.Equal("sound_off", N("SwitchSound").GetComponent<Image>().sprite.name);
        Tap("btnSound");
        Assert.True(Preferences.soundEnabled.Value);
        Assert.False(GameObject.FindGameObjectWithTag("Click").GetComponent<AudioSource>().mute);
        // With vibration off, the switch shows half red.
        Tap("SwitchVibro");
        Assert.False(Preferences.vibrationEnabled.Value);
        Assert.Equal(0.5f, N("SwitchVibro").GetComponent<Image>().color.r);
        Tap("btnVibro");
        Assert.True(Preferences.vibrationEnabled.Value);

        // Camera and light exclude each other: turning one on turns the other off. The WebCamera
        // and Distortion0 objects exist only while the camera is on.
        Enter();
        Tap("SwitchCamera");
        Assert.True(Preferences.cameraEnabled.Value);
        Assert.False(Preferences.lightEnabled.Value);
        Assert.True(N("WebCamera") && N("Distortion0"));
        Tap("SwitchLight");
        Assert.True(Preferences.lightEnabled.Value);
        Assert.False(Preferences.cameraEnabled.Value);
        Assert.False(N("WebCamera") || N("Distortion0"));
    }

    [Fact]
    public void TheCameraBackgroundStartsAfterPermissionSwitchesAndStops()
    {
        Enter();
        // The camera permission is asked first; the stub grants it, and then the feed starts
        // playing.
        Tap("SwitchCamera", 0.1f);
        var cam = C<WebCamera>();
        var image = cam.GetComponent<RawImage>();
        var feed = Assert.IsType<WebCamTexture>(image.texture);
        Assert.Contains("[Permission] CAMERA granted", output.ToString());
        Assert.True(feed.isPlaying);
        Assert.Equal(Color.white, image.color);
        // The back camera is turned -90 degrees about z, and after switching to the front camera a
        // 180 degree turn about y is added.
        Assert.Equal(new Vector3(0, 0, -90), cam.transform.localEulerAngles);
        // The fitter takes the feed's aspect ratio, 1280 / 720 ≈ 1.78.
        Assert.Equal(1280f / 720, cam.GetComponent<AspectRatioFitter>().aspectRatio);
        cam.SwitchCamera(true);
        Engine.Frame();
        Assert.Equal("Front Camera", feed.deviceName);
        Assert.Equal(new Vector3(0, 180, -90), cam.transform.localEulerAngles);
        Assert.Equal(1280, cam.getPhoto().width);
        // Turning the switch off stops the feed and paints the image black.
        Tap("SwitchCamera");
        Assert.False(feed.isPlaying);
        Assert.Equal(Color.black, image.color);
    }

    [Fact]
    public void ShareWritesThePngAndSaveShowsTheToast()
    {
        Enter();
        Tap("btnShare");
        Assert.Equal(0, Game.shareCanvasGroup.alpha);
        // The share panel is still transparent right after the tap and fully shown 0.1 s later.
        Engine.Run(0.1f);
        Assert.Equal(1, Game.shareCanvasGroup.alpha);
        // Exactly one img_*.png is written to the data folder. Bytes 0 to 3 are the PNG signature,
        // and bytes 18 to 19 are the low half of the big-endian IHDR width, which must be 540.
        var png = File.ReadAllBytes(Directory.GetFiles(data, "img_*.png").Single());
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        Assert.Equal(540, png[19] | png[18] << 8);
        var log = output.ToString();
        Assert.Contains("File exist : True", log);
        Assert.Contains("putExtra(null, \"I play in the app Drink #\")", log);
        Assert.Contains("createChooser", log);
        // Sharing plain text must print a text/plain intent.
        C<Share>().OnShareSimpleText("Drink");
        Engine.Frame();
        Assert.Contains("setType(\"text/plain\")", output.ToString());
        Tap("btnSaveImage", 0.1f);
        Assert.Contains("insertImage", output.ToString());
        Assert.Contains("[toast] Image saved", output.ToString());
    }

    [Fact]
    public void AlertsPrintWhatTheDeviceShows()
    {
        var extras = C<AndroidExtras>();
        extras.showAlertDialog("Rate us?", "OK");
        extras.showAlertDialog("Quit?", "Yes", "No");
        Assert.Contains("[alert] Rate us? [OK]", output.ToString());
        Assert.Contains("[alert] Quit? [No] [Yes]", output.ToString());
    }

    [Fact]
    public void SharedPreferencesAskTheAndroidBridge()
    {
        // The bridge gives null for level, and the printed line shows the Java call it made.
        Assert.Null(Game.preferences.getPreferences("level"));
        Assert.Contains("com.nv.mylibrary.Clazz.getVar(com.unity3d.player.UnityPlayer.currentActivity, \"level\")", output.ToString());
    }

    [Fact]
    public void DebugKeysChangeTheWorldsGravity()
    {
        var lp = C<Test>().lpManager;
        // A steps x by -1 and D by +1, and W steps y by +1 and S by -1. The keys A, A, W, D, S, S
        // give x = -2 + 1 = -1 and y = -9.81 + 1 - 2 = -9.81 - 1.
        foreach (var key in new[] { KeyCode.A, KeyCode.A, KeyCode.W, KeyCode.D, KeyCode.S, KeyCode.S }) { Input.Press(key); Engine.Frame(); }
        Assert.Equal(new Vector2(-1, -9.81f - 1), lp.worldGravity);
    }

    [Fact]
    public void RussianTexts()
    {
        // The UI culture is switched before Restart so the scene loads Russian strings. The
        // finally block puts the old culture back for the other tests.
        var culture = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        try
        {
            Restart();
            Assert.Equal("Налей\nнапиток!", N("Title").GetComponent<Text>().text);
            Tap("btnPlay", 0.4f);
            Tap("Mojito");
            Assert.Equal("ДА", N("YesText").GetComponent<Text>().text);
            Assert.Equal("Открыть новый элемент за просмотр рекламы?", N("PopupMessage").GetComponent<Text>().text);
            Assert.Equal("Изображение сохранено", LanguageController.GetString("saved"));
        }
        finally { CultureInfo.CurrentUICulture = culture; }
    }
}
