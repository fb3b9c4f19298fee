// Stand-in for the audio toolkit's data types: AudioCategory, AudioItem, AudioSubItem and the AudioObject handle.
using System.Collections.Generic;
using UnityEngine;

public class AudioCategory
{
    public string Name;
    public float Volume = 1;
    public List<AudioItem> AudioItems = new List<AudioItem>();
}

public class AudioItem
{
    public enum LoopMode { DoNotLoop, LoopSequence }

    public string Name;
    public LoopMode Loop = LoopMode.DoNotLoop;
    public AudioSubItem[] subItems;
    internal AudioCategory category;
}

// The project's AudioSubItem.cs holds only the toolkit's enums; the class itself is the toolkit's.
public class AudioSubItem
{
    public AudioClip Clip;
}

// Handle of one playing sound.
public class AudioObject : UnityEngine.Object
{
}
