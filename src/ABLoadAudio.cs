/*
 * Registers a list of named clips from the "music" asset bundle with AudioController and can start
 * the first one as music. Awake wraps each clip in an AudioItem that holds a single AudioSubItem
 * and adds it to the category named by CategoryName. If the first name is already registered,
 * nothing is built and that item is only replayed. On destroy, CloseMusic removes every listed
 * item by name and then unloads unused assets.
 */
using UnityEngine;
using System.Collections.Generic;

public class ABLoadAudio : MonoBehaviour {
	public string CategoryName = string.Empty;
	public List<string> clipName;
	public bool autoPlay = true;
	public bool _loop = true;
	public bool DontDestroyOnLoad;	
	private List<AudioClip> clips;
	
	private AudioItem audioItem;
	private AudioSubItem audioSubItem;

	void Awake()
	{
		// Only the first name is checked. An empty clipName list skips this branch, and the loop
		// below then runs zero times.
		if(clipName.Count > 0 && AudioController.GetAudioItem(clipName[0]) != null)
		{
			if(autoPlay)
				AudioController.PlayMusic(clipName[0]);
			return;
		}
		clips = new List<AudioClip>();		
		for (int i = 0;i < clipName.Count; i++) {				
			AudioClip clip = AssetBundleManager.Instance.GetAssetBundleMainAsset("music",clipName[i], typeof(AudioClip)) as AudioClip;
			
			audioItem = new AudioItem();
			
			audioSubItem = new AudioSubItem();
			
			audioItem.subItems = new AudioSubItem[1];		
				
			audioSubItem.Clip = clip;
			audioItem.Name = clipName[i];
			
			// _loop sets the same mode on every item: LoopSequence when true, DoNotLoop when
			// false.
			if (_loop)
				audioItem.Loop = AudioItem.LoopMode.LoopSequence;
			else
				audioItem.Loop = AudioItem.LoopMode.DoNotLoop;
			
			audioItem.subItems.SetValue(audioSubItem, 0);		
			
			AudioController.AddToCategory(AudioController.GetCategory(CategoryName), audioItem);
			if (i == 0) {
				if (autoPlay)
				{
					// The value PlayMusic returns is handed to Unity's DontDestroyOnLoad, so that
					// object survives scene loads.
					if(DontDestroyOnLoad)
						DontDestroyOnLoad(AudioController.PlayMusic(clipName[i]));
					else
						AudioController.PlayMusic(clipName[i]);
				}
			
			}			
			clips.Add(clip);	
			
			clip = null;
			audioSubItem = null;
			audioItem = null;
		}
	}
	
	/// <summary>
	/// Items are removed only when an object tagged "AudioController" carrying the component
	/// exists. UnloadUnusedAssets runs either way.
	/// </summary>
	private void CloseMusic()
	{		
		GameObject LoadMp3 = GameObject.FindGameObjectWithTag("AudioController");
		if (LoadMp3 != null)
		{
			AudioController mapAudioController = LoadMp3.GetComponent<AudioController>();	
			if (mapAudioController != null)
			{
				for (int i = 0; i < clipName.Count; i++) {
					AudioController.RemoveAudioItem(clipName[i]);
				}
			}
		}		
		Resources.UnloadUnusedAssets();
	}
	
	/// <summary>
	/// This indexes clipName[0], so the list must not be empty.
	/// </summary>
	public void PlayMainMusic()
	{
		AudioController.PlayMusic(clipName[0]);
	}
	
	void OnDestroy()
	{
		CloseMusic();		
	}
	

}
