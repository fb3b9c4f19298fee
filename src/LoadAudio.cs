/*
 * Loads named clips from Resources, wraps each in a single-sub-item AudioItem and registers it in
 * the category named by CategoryName, optionally starting the first as music. If the first name is
 * already registered, it only replays it and loads nothing. On destroy it removes the items by
 * name, unloads each clip it loaded, then unloads unused assets.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadAudio : MonoBehaviour {
	public string CategoryName = string.Empty;
	public string MusicPath = string.Empty;
	public List<string> clipName;
	public bool autoPlay = true;
	public bool _loop = true;
	
	
	List<AudioClip> clips;
	
	private AudioItem audioItem;
	private AudioSubItem audioSubItem;

	void Awake()
	{
		if(clipName.Count > 0 && AudioController.GetAudioItem(clipName[0]) != null)
		{
			if(autoPlay)
				AudioController.PlayMusic(clipName[0]);
			return;
		}
		clips = new List<AudioClip>();
		
		for (int i = 0;i < clipName.Count; i++) {				
			// The path is plain concatenation, so MusicPath needs its own trailing slash: "Music/"
			// + "Theme" gives "Music/Theme".
			AudioClip clip = Resources.Load(MusicPath +  clipName[i],typeof(AudioClip)) as AudioClip;
			
			audioItem = new AudioItem();
			
			audioSubItem = new AudioSubItem();
			
			audioItem.subItems = new AudioSubItem[1];		
				
			audioSubItem.Clip = clip;
			audioItem.Name = clipName[i];
			
			if (_loop)
				audioItem.Loop = AudioItem.LoopMode.LoopSequence;
			else
				audioItem.Loop = AudioItem.LoopMode.DoNotLoop;
			
			audioItem.subItems.SetValue(audioSubItem, 0);		
			
			AudioController.AddToCategory(AudioController.GetCategory(CategoryName), audioItem);
			if (i == 0) {
				if (autoPlay)
					AudioController.PlayMusic(clipName[i]);
			
			}			
			// Clips are kept here so CloseMusic can unload each one explicitly.
			clips.Add(clip);	
			
			clip = null;
			audioSubItem = null;
			audioItem = null;
		}
	}
	
	private void CloseMusic()
	{		
		GameObject audioControllerObject = GameObject.FindGameObjectWithTag("AudioController");
		if (audioControllerObject != null)
		{
			AudioController mapAudioController = audioControllerObject.GetComponent<AudioController>();	
			if (mapAudioController != null)
			{
				for (int i = 0; i < clipName.Count; i++) {
					AudioController.RemoveAudioItem(clipName[i]);
				}
			}
		}
		
		// clips stays null when Awake returned early on an already-registered item, so there is
		// nothing to unload here.
		if (clips != null)
		{
			for (int i = 0; i < clips.Count; i++) {
				Resources.UnloadAsset(clips[i]);
				clips[i] = null;
			}			
			clips.Clear();
		}
		Resources.UnloadUnusedAssets();
	}
	
	void OnDestroy()
	{
		CloseMusic();		
	}

}
