// Stand-in for Unity's media and device classes: AudioSource/AudioClip (timed, silent), Resources (blank clips),
// Texture2D/Sprite (pixels in memory, PNG through ImageSharp), WebCamTexture (a back and a front camera giving
// blank 1280x720 frames), Camera, renderers, and AndroidJavaObject/AndroidJavaClass (no JVM: calls are logged).
// Not Unity's code; only what the game scripts and UniRx call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>
        /// Keeps only the name and a length of samples divided by frequency, with no sample data,
        /// and channels and stream are ignored; Unity allocates the clip's samples.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop, playOnAwake = true;
        public float volume = 1;
        bool playing;
        float started, pausedAt = -1;
        /// <summary>
        /// Playback is only a clock on Time.time, so no sound is made and mute and volume change
        /// nothing.
        /// </summary>
        public bool isPlaying => playing && (loop || Time.time - started < clip.length);
        public void Play()
        {
            if (!clip) return;
            started = Time.time - (pausedAt >= 0 ? pausedAt : 0);
            pausedAt = -1;
            playing = true;
        }
        public void Stop() { playing = false; pausedAt = -1; }
        public void Pause() { if (isPlaying) { pausedAt = Time.time - started; playing = false; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        // Art and sound are blank placeholders: a clip is one silent second named after the path's last part.
        public static T Load<T>(string path) where T : Object
        {
            // Only AudioClip is produced, and any other type comes back null, where Unity would
            // load the asset from a Resources folder.
            if (!loaded.TryGetValue(path, out var o) && typeof(T) == typeof(AudioClip))
                loaded[path] = o = AudioClip.Create(path.Split('/').Last(), 44100, 1, 44100, false);
            return o as T;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        bool readable = true;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        void Check() { if (!readable) throw new UnityException("Texture '" + name + "' is not readable"); }
        public Color GetPixel(int x, int y)
        {
            Check();
            x = ((x % width) + width) % width; y = ((y % height) + height) % height;
            return pixels[y * width + x];
        }
        public void SetPixels(Color[] colors) { Check(); Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
        // There is no renderer: the screen is blank black.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = destY; y < Math.Min(height, destY + (int)source.height); y++)
                for (int x = destX; x < Math.Min(width, destX + (int)source.width); x++) pixels[y * width + x] = Color.black;
        }
        /// <summary>
        /// Only the readable flag changes; Unity also uploads the pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { readable &= !makeNoLongerReadable; }
        public byte[] EncodeToPNG()
        {
            using var image = new Image<Rgba32>(width, height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[y * width + x];
                    image[x, height - 1 - y] = new Rgba32(c.r, c.g, c.b, c.a);
                }
            using var ms = new MemoryStream();
            image.SaveAsPng(ms);
            return ms.ToArray();
        }
    }

    public enum SpriteMeshType { FullRect, Tight }
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect textureRect { get; private set; }
        public Vector4 border { get; private set; }
        /// <summary>
        /// Pivot, pixelsPerUnit, extrude and meshType are ignored here; Unity uses them to build
        /// the sprite's geometry.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default) =>
            new Sprite { texture = texture, textureRect = rect, border = border, name = texture.name };
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "Back Camera" }, new WebCamDevice { name = "Front Camera", isFrontFacing = true } };
        public string deviceName = "Back Camera";
        public bool isPlaying { get; private set; }
        public override int width => isPlaying ? 1280 : 16;
        public override int height => isPlaying ? 720 : 16;
        /// <summary>
        /// A fixed 90 degrees while playing, unlike Unity, where the value comes from the device.
        /// </summary>
        public int videoRotationAngle => isPlaying ? 90 : 0;
        public WebCamTexture() { name = "WebCamTexture"; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public Color[] GetPixels() => Enumerable.Repeat(Color.black, width * height).ToArray();
    }

    public class Camera : Behaviour
    {
        public float aspect = 9f / 16f, orthographicSize = 5;
    }
    public class MeshFilter : Component { }
    public class Renderer : Component { }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
    public class Rigidbody2D : Component { }
    // Present for UniRx's triggers only.
    public class Collider : Component { }
    public class Collider2D : Behaviour { }
    public class Collision { }
    public class Collision2D { }

    // There is no JVM: each call is logged; an object result is a new stand-in object, java.io.File's
    // exists answers from the file system, other results are the type's default.
    public class AndroidJavaObject : IDisposable
    {
        readonly string javaClass;
        readonly object[] ctorArgs;
        public AndroidJavaObject(string className, params object[] args)
        {
            javaClass = className; ctorArgs = args;
            if (GetType() == typeof(AndroidJavaObject)) Log("new " + className, args);
        }
        static string Show(object a) => a switch { null => "null", string s => "\"" + s + "\"", byte[] b => "byte[" + b.Length + "]", AndroidJavaObject o => o.javaClass, _ => a.ToString() };
        static void Log(string what, object[] args) => Debug.Log("[Android] " + what + "(" + string.Join(", ", args.Select(Show)) + ")");
        T Result<T>(string member, object[] args)
        {
            Log(javaClass + "." + member, args);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(javaClass + "." + member, true);
            if (javaClass == "java.io.File" && member == "exists") return (T)(object)File.Exists((string)ctorArgs[0]);
            return default;
        }
        AndroidJavaObject(string name, bool result) { javaClass = name; ctorArgs = new object[0]; }
        public T GetStatic<T>(string fieldName) => Result<T>(fieldName, new object[0]);
        public void Call(string methodName, params object[] args) => Log(javaClass + "." + methodName, args);
        public T Call<T>(string methodName, params object[] args) => Result<T>(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(methodName, args);
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
}

namespace UnityEngine
{
    // Named by UniRx's yield-instruction list only.
    public class WWW { }
    public class AsyncOperation : YieldInstruction { }
}
