/*
 * Plays sounds on animation event tags. animTriggerTag and clips are parallel arrays that IniDict
 * turns into a map from each lower-cased tag to every clip listed for it. AnimStringTag plays all
 * clips for a received tag through AudioController. The handler is registered with the receiver
 * found in Start and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitAudioPlayer : MonoBehaviour
{

	[SerializeField]
	public string[] animTriggerTag = new string[0];
	[SerializeField]
	public AudioClip[] clips = new AudioClip[0];

	private Dictionary<string, List<AudioClip>> clipMap;

	private Animation_EventReceiver _eventReceiver;

	private Animation_EventReceiver EventReceiver{
		get{
			return _eventReceiver;
		}
		// Setting a receiver unregisters the handler from the old one before registering it with
		// the new one, so it is never attached twice.
		set{
			if(_eventReceiver != null)
			{
				_eventReceiver.UnregisterEvent(AnimStringTag);
			}
			_eventReceiver = value;
			if(_eventReceiver != null)
			{
				_eventReceiver.RegisterEvent(AnimStringTag);
			}
		}
	}

	void Start()
	{
		IniDict();
		if(EventReceiver == null)
		{
			EventReceiver = HelpTools.GetComponentInChildren<Animation_EventReceiver>(gameObject, true);
		}
	}
	void OnDestroy()
	{
		if(EventReceiver != null)
		{
			EventReceiver.UnregisterEvent(AnimStringTag);
		}
	}

	private void IniDict()
	{
		if(clipMap == null)
		{
			clipMap = new Dictionary<string, List<AudioClip>>();
		}
		clipMap.Clear();
		List<AudioClip> lst;
		// Only pairs present in both arrays are used; with 3 tags and 2 clips, the third tag is
		// ignored. A repeated tag collects several clips.
		for(int i=0;i< animTriggerTag.Length && i < clips.Length;++i)
		{
			if(! clipMap.TryGetValue(animTriggerTag[i].ToLower(), out lst))
			{
				lst = new List<AudioClip>();
				clipMap.Add(animTriggerTag[i].ToLower(), lst);
			}
			lst.Add(clips[i]);
		}
	}

	private void AnimStringTag(string tag)
	{
		List<AudioClip> lst;
	
		// Both sides are lower-cased, so tags match regardless of case.
		if( clipMap.TryGetValue(tag.ToLower(), out lst) )
		{
			foreach(AudioClip clip in lst)
			{
                AudioController.Play(clip.name);
			}
		}
	}

	void OnValidate()
	{
		// Rebuilds the map during play mode so inspector edits take effect right away.
		if(Application.isPlaying)
			IniDict();
	}
}
