// Stand-in for the audio toolkit's AudioController: keeps categories, their volumes and the registered items, and logs what it is asked to play.
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    private static AudioController _instance;

    private readonly List<AudioCategory> categories = new List<AudioCategory>();
    private readonly Dictionary<string, AudioItem> items = new Dictionary<string, AudioItem>();
    private AudioItem music;

    // The controller sits in the boot scene and lasts for the whole run; without one, the first call makes it.
    private static AudioController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<AudioController>();
            }
            if (_instance == null)
            {
                GameObject go = new GameObject("AudioController");
                go.tag = "AudioController";
                _instance = go.AddComponent<AudioController>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public static AudioCategory GetCategory(string name)
    {
        List<AudioCategory> categories = Instance.categories;
        AudioCategory category = categories.Find(c => c.Name == name);
        if (category == null)
        {
            category = new AudioCategory { Name = name };
            categories.Add(category);
        }
        return category;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        GetCategory(name).Volume = volume;
        Debug.Log("AudioController: category " + name + " volume " + volume);
    }

    public static AudioItem GetAudioItem(string name)
    {
        AudioItem item;
        Instance.items.TryGetValue(name, out item);
        return item;
    }

    public static void AddToCategory(AudioCategory category, AudioItem item)
    {
        item.category = category;
        category.AudioItems.Add(item);
        Instance.items[item.Name] = item;
    }

    public static bool RemoveAudioItem(string name)
    {
        AudioItem item = GetAudioItem(name);
        if (item == null)
        {
            return false;
        }
        item.category.AudioItems.Remove(item);
        Instance.items.Remove(name);
        if (Instance.music == item)
        {
            Instance.music = null;
        }
        return true;
    }

    public static AudioObject Play(string name)
    {
        return PlayItem(name, "sound");
    }

    public static AudioObject PlayMusic(string name)
    {
        AudioObject audio = PlayItem(name, "music");
        if (audio != null)
        {
            Instance.music = GetAudioItem(name);
        }
        return audio;
    }

    public static void StopMusic()
    {
        // This stub only forgets the current music item and logs it. No sound is stopped, unlike
        // the toolkit's StopMusic, which stops the music that is playing.
        if (Instance.music != null)
        {
            Debug.Log("AudioController: stop music " + Instance.music.Name);
            Instance.music = null;
        }
    }

    public static void StopAll()
    {
        Debug.Log("AudioController: stop all");
        Instance.music = null;
    }

    private static AudioObject PlayItem(string name, string kind)
    {
        AudioItem item = GetAudioItem(name);
        if (item == null)
        {
            Debug.Log("AudioController: no audio item " + name);
            return null;
        }
        Debug.Log("AudioController: play " + kind + " " + name + " (" + item.category.Name + ", volume " + item.category.Volume + (item.Loop == AudioItem.LoopMode.DoNotLoop ? ")" : ", loop)"));
        // This stub plays nothing. It only logs the request and hands back a new AudioObject,
        // whereas the toolkit's Play starts the clip and returns the object that is playing it.
        return new AudioObject { name = name };
    }
}
