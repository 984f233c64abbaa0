using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sounds are also managed in Preferences.  We will be using PlayerPrefs as our Storage Backend.  
/// But Preferences will act as a more useable time.
/// 
/// This final version of this class will be the single class to be used for volume control cross platform.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class VSound : MonoBehaviour
{
    const string RESOURCES_SOUND_PATH = "sound";
    const string PREFS_NAME_VOLUME = "soundvolume";
    const string TAP_CLIP_NAME = "click_menu";

    /// <summary>
    /// A dictionary to store our Audio Tracks.  This way we won't eat our memory having to load in a new Audio object for a track every time it is played.  
    /// </summary>
    private static Dictionary<AudioClip, VSound> clips = new Dictionary<AudioClip, VSound>();

    /// <summary>
    /// We also need to add the dictionary to be able to store these sounds based off of the string name of the track.  This way we can have both.
    /// 
    /// When using our new method all sounds need to have unique names per sound.  There can't be two different sounds with the same name, even if they are in different folders.
    /// </summary>
    private static Dictionary<string, VSound> clipsName = new Dictionary<string, VSound>();

    private AudioSource source;

    private static AudioSource click;

    private static AudioSource Click
    {
        get
        {
            if (click == null)
            {
                click = GameObject.FindGameObjectWithTag("Click").GetComponent<AudioSource>();
            }
            return click;
        }
    }

    private static AudioSource backClick;

    private static AudioSource _BackClick
    {
        get
        {
            if (backClick == null)
            {
                backClick = GameObject.FindGameObjectWithTag("BackClick").GetComponent<AudioSource>();
            }
            return backClick;
        }
    }

    public static void Tap()
    {
        Click.Play();
    }

    public static void BackClick()
    {
        _BackClick.Play();
    }

    /// <summary>
    /// Determines if any sound should be played.  Some people like sound off, some like it on.
    /// </summary>
    public static bool mute
    {
        get {
            return !Preferences.soundEnabled.Value;
        }

        set {
            foreach (KeyValuePair<AudioClip, VSound> pair in clips)
            {
                //Already stored in our dictionary, this means we've played the clip at least once before.
                pair.Value.source.mute = value;
            }

            //We should update the mute value in prefs, also.  
            Preferences.soundEnabled.Value = !value;
        }
    }

    /// <summary>
    /// Volume needs to be exposed to this class in the event of us wanting to alter volumes while a sound is playing. This is the control for that functionality
    /// </summary>
    public static float volume
    {
        get
        {
            return PlayerPrefs.GetFloat(PREFS_NAME_VOLUME, 1f);
        }
        set
        {
            foreach (KeyValuePair<AudioClip, VSound> pair in clips)
            {
                //Already stored in our dictionary, this means we've played the clip at least once before.
                pair.Value.source.volume = value;
            }

            PlayerPrefs.SetFloat(PREFS_NAME_VOLUME, value);
        }
    }

    private static VSound New(string clipName)
    {
        //Not in our dictionary, we'll need to find it and load it in.
        //Might as well add the newly loaded sound into the dictionary!
        AudioClip clip = Resources.Load<AudioClip>(RESOURCES_SOUND_PATH + "/" + clipName);
        return New(clip);
    }

    //Overload of previous method to operate on already loaded Audio Objects
    private static VSound New(AudioClip clip)
    {
        if (clips.ContainsKey(clip))
        {
            return clips[clip];
        }

        else
        {
            //This step makes sure there's a gameObject to store our new track in
            GameObject obj = new GameObject();
            obj.AddComponent<AudioSource>().clip = clip;
            obj.GetComponent<AudioSource>().playOnAwake = false;

            obj.name = clip.name;

            return obj.AddComponent<VSound>();
        }
    }

    void Awake()
    {
        source = GetComponent<AudioSource>();
        clips.Add(source.clip, GetComponent<VSound>());

        source.volume = volume;
        source.mute = mute;

        if (!clipsName.ContainsKey(source.clip.name))
        {
            clipsName.Add(source.clip.name, this);
        }
    }

    void OnDestroy()
    {
        clips.Remove(source.clip);
        clipsName.Remove(source.clip.name);
    }

    /// <summary>
    /// Plays an audio clip with a specified name.
    /// </summary>
    /// <param name="clipName">Name of an audio clip without an extension</param>
    public static void Play(string clipName, bool isLoop = false)
    {
        if (clipsName.ContainsKey(clipName))
        {
            clipsName[clipName].play();
        }
        else
        {
            VSound sound = VSound.New(clipName);
            sound.source.loop |= isLoop;
            sound.play();
        }
    }

    public static void Play(AudioClip clip)
    {
        if (clips.ContainsKey(clip))
        {
            clips[clip].play();
        }
        else
        {
            VSound sound = VSound.New(clip);
            sound.play();
        }
    }

    public static void PlayLoop(string clipName)
    {
        if (clipsName.ContainsKey(clipName))
        {
            clipsName[clipName].play();
        }
        else
        {
            VSound sound = VSound.New(clipName);
            sound.source.loop = true;
            sound.play();
        }
    }

    /// <summary>
    /// Проверяет, проигрывается ли сейчас указанный звук.
    /// </summary>
    /// <param name="clipName">Имя звука.</param>
    public static bool IsPlaying(string clipName)
    {
        return clipsName.ContainsKey(clipName) && clipsName[clipName].isPlaying();
    }

    /// <summary>
    /// Stops all playing audio associated with a specific track
    /// </summary>
    public static void Stop(string clipName)
    {
        if (clipsName.ContainsKey(clipName))
        {
            clipsName[clipName].stop();
        }
    }

    public static void Stop(AudioClip clip)
    {
        if (clips.ContainsKey(clip))
        {
            clips[clip].stop();
        }
    }

    /// <summary>
    /// Pauses playing audio attached to a specific track.  Used primarily for looping audio tracks.
    /// </summary>
    public static void Pause(string clipName)
    {
        if (clipsName.ContainsKey(clipName))
        {
            clipsName[clipName].pause();
        }
    }

    public static void Pause(AudioClip clip)
    {
        if (clips.ContainsKey(clip))
        {
            clips[clip].pause();
        }
    }

    //a series of helper methods, on VSound.cs that allow us access to functions of those common to the AudioSource class.
    private void play()
    {
        source.Play();
    }

    private void stop()
    {
        source.Stop();
    }

    private void pause()
    {
        source.Pause();
    }

    private bool isPlaying()
    {
        return source.isPlaying;
    }

    public static void StopAllSounds()
    {
        foreach (KeyValuePair<AudioClip, VSound> pair in clips)
        {
            if (pair.Value.name != TAP_CLIP_NAME && pair.Value.name != "music")
            {
                pair.Value.stop();
            }
        }
    }

    public static void DestroyAllSounds()
    {
        VSound[] sounds = FindObjectsOfType<VSound>();
        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i].name != TAP_CLIP_NAME && sounds[i].name != "music")
            {
                VSound.Destroy(sounds[i].gameObject);
            }
        }
    }
}
