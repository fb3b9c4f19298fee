/*
 * Keeps one live instance that plays background music on the component's own AudioSource and sound
 * effects on a child "SESource" object. The static methods forward to that instance and do nothing
 * when none exists. Effects with the same clip name are capped per frame by OneFrameLimit, and the
 * counts reset in LateUpdate. When new music replaces the current clip, the old clip's name, weak
 * reference and play time are pushed on BGMStack. Stopping the current clip pops the stack to
 * resume the newest entry whose clip is still alive.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class AudioControler : MonoBehaviour
{
	/// <summary>
	/// Entries compare and hash by clipName alone, so the Remove before Add in Instance_PlayBGM
	/// drops an older entry for the same name, and each name appears at most once in the stack.
	/// </summary>
	class BGMInfo
	{
		public string clipName;
		/// <summary>
		/// The clip is held weakly, so the stack alone does not keep it alive, and resuming skips
		/// entries whose target has been collected.
		/// </summary>
		public WeakReference clip;
		public float lastTime;

		public override bool Equals(System.Object obj)
		{
			if (obj is BGMInfo)
			{
				BGMInfo bsi = obj as BGMInfo;
				return clipName == bsi.clipName;
			}
			return base.Equals(obj);
		}
		public override int GetHashCode()
		{
			return clipName.GetHashCode();
		}
	}

	/// <summary>
	/// Set by the first Awake and cleared in OnDestroy only by that same component.
	/// </summary>
	private static AudioControler Instance = null;

	public AudioClip[] clips = new AudioClip[0];

	private static float _bgmVolume = 1;
	private static float _seVolume = 1;
	/// <summary>
	/// The volume is kept in a static field, so it can be set before any instance exists; it is
	/// pushed to the source while an instance is live, and a new instance takes it in Awake.
	/// </summary>
	public static float BGMVolume{
		get{
			return _bgmVolume;
		}
		set{
			_bgmVolume = value;
			if(Instance != null)
			{
				Instance.BGMSource.volume = _bgmVolume;
			}
		}
	}
	/// <summary>
	/// Works like BGMVolume but targets SESource.
	/// </summary>
	public static float SEVolume{
		get{
			return _seVolume;
		}
		set{
			_seVolume = value;
			if(Instance != null)
			{
				Instance.SESource.volume = _seVolume;
			}
		}
	}

	
	/// <summary>
	/// How many times clips with one name may start in a single frame; with 2, a third request in
	/// the same frame is dropped.
	/// </summary>
	public int OneFrameLimit = 2;

	/// <summary>
	/// Per-frame start counts keyed by clip name, so different clip objects with the same name
	/// share one count.
	/// </summary>
	private Dictionary<string, int> playedClip = new Dictionary<string, int>();

	// for BGM
	private AudioSource _bgmSource = null;
	/// <summary>
	/// Lazily takes the component's own source through the legacy audio shortcut; RequireComponent
	/// makes sure one is attached.
	/// </summary>
	private AudioSource BGMSource{
		get{
			if(_bgmSource == null)
			{
				_bgmSource = audio;
			}
			return _bgmSource;
		}
	}
	/// <summary>
	/// The last element is the most recently replaced music.
	/// </summary>
	private List<BGMInfo> BGMStack = new List<BGMInfo>();

	// for SE
	private AudioSource SESource;

	void Awake()
	{
		// A second controller removes only its own component, not its GameObject, and Instance
		// stays the first one.
		if(Instance != null)
		{
			Destroy( this );
			return;
		}
		Instance = this;

		GameObject se = new GameObject("SESource");
		SESource = se.AddComponent<AudioSource>();
		// The effect source is parented at local zero, so it sits at the controller's position.
		se.transform.parent = transform;
		se.transform.localPosition = Vector3.zero;
		// Applies volumes that may have been set through the static properties before this
		// instance existed.
		BGMSource.volume = _bgmVolume;
		SESource.volume = _seVolume;
	}

	void Update()
	{
		
	}
	void LateUpdate()
	{
		// Runs after every Update in the frame, so the OneFrameLimit counts start fresh each
		// frame.
		playedClip.Clear();
	}
	void OnDestroy()
	{
		if(Instance == this)
		{
			Instance = null;
		}
	}

	// SE
	public void Instance_PlaySE(AudioClip ac)
	{
		// A null clip is ignored.
		if(ac != null)
		{
			int count = 0;

			// 檢查在同個 frame 是否有撥放過相同的音效
			if(playedClip.TryGetValue(ac.name, out count))
			{
				// Trace with OneFrameLimit 2: the first call stores 1, the second stores 2, and
				// both play. The third computes 3, leaves the stored 2 unchanged and plays
				// nothing, so the stored count never rises above the limit.
				count++;
				if(count <= OneFrameLimit)
				{
					playedClip[ac.name] = count;
				}
			}else
			{
				count = 1;
				playedClip.Add(ac.name, count);
			}

			if(count <= OneFrameLimit)
			{
				SESource.PlayOneShot(ac);
			}
		}
	}

	public void Instance_PlaySE(int index)
	{
		// Plays clips[index] only when HelpTools.ArrayBoundCheck passes for it.
		if(HelpTools.ArrayBoundCheck(clips, index))
		{
			Instance_PlaySE(clips[index]);
		}
	}

	// BGM
	public void Instance_PlayBGM(int index)
	{
		Instance_PlayBGM(index, false);
	}
	public void Instance_PlayBGM(int index, bool isLoop)
	{
		if(HelpTools.ArrayBoundCheck(clips, index))
		{
			Instance_PlayBGM(clips[index], isLoop);
		}
	}

	public void Instance_PlayBGM(AudioClip ac)
	{
		Instance_PlayBGM(ac, false);
	}
	public void Instance_PlayBGM(AudioClip ac, bool isLoop)
	{
		// The loop flag is applied before the compare, so asking again for the current clip only
		// changes looping and does not restart it.
		BGMSource.loop = isLoop;
		if(BGMSource.clip != ac)
		{
			// The replaced clip and its play time are saved so StopBGM can resume it; Remove then
			// Add moves an existing entry for that name to the end with the new time.
			if(BGMSource.clip != null)
			{
				// 暫存目前的 BGM 資訊
				BGMInfo bi = new BGMInfo();
				bi.clip = new WeakReference(BGMSource.clip);
				bi.clipName = BGMSource.clip.name;
				bi.lastTime = BGMSource.time;

				BGMStack.Remove(bi);
				BGMStack.Add(bi);
			}

			BGMSource.clip = ac;
			BGMSource.time = 0;

			BGMSource.Play();
		}
	}

	public void Instance_StopBGM(AudioClip ac, bool ReplayLast)
	{
		// Does nothing unless ac is the current clip; stopping a clip that is only on the stack
		// leaves the stack as it is.
		if(BGMSource.clip == ac)
		{
			BGMSource.clip = null;

			BGMSource.Stop();

			// The stack is read from the end, so the newest entry is taken first. The first live
			// entry is resumed and the rest of the stack is kept.
			while(BGMStack.Count > 0)
			{
				BGMInfo bi = BGMStack[BGMStack.Count - 1];
				BGMStack.RemoveAt(BGMStack.Count - 1);
				// Entries with a collected clip are removed as they are passed. The loop flag is
				// not saved per entry, so the resumed clip keeps the source's last loop setting.
				if(bi.clip.IsAlive)
				{
					BGMSource.clip = bi.clip.Target as AudioClip;
					if(ReplayLast)
						BGMSource.time = 0;
					else
						BGMSource.time = bi.lastTime;
					BGMSource.Play();
					break;
				}
			}
		}
	}
	public void Instance_StopBGM(int index, bool ReplayLast)
	{
		if(HelpTools.ArrayBoundCheck(clips, index))
		{
			Instance_StopBGM(clips[index], ReplayLast);
		}
	}


	// for static
	public static void PlayBGM(AudioClip ac, bool loop)
	{
		// Each static entry point silently does nothing while no controller exists.
		if(Instance != null)
		{
			Instance.Instance_PlayBGM(ac, loop);
		}
	}
	public static void PlayBGM(AudioClip ac)
	{
		if(Instance != null)
		{
			Instance.Instance_PlayBGM(ac);
		}
	}

	public static void PlayBGM(int index, bool loop)
	{
		if(Instance != null)
		{
			Instance.Instance_PlayBGM(index, loop);
		}
	}
	public static void PlayBGM(int index)
	{
		if(Instance != null)
		{
			Instance.Instance_PlayBGM(index);
		}
	}

	public static void PlaySE(int index)
	{
		if(Instance != null)
		{
			Instance.Instance_PlaySE(index);
		}
	}
	public static void PlaySE(AudioClip ac)
	{
		if(Instance != null)
		{
			Instance.Instance_PlaySE(ac);
		}
	}

	public static void StopBGM(int index, bool ReplayLast)
	{
		if(Instance != null)
		{
			Instance.Instance_StopBGM(index, ReplayLast);
		}
	}

	public static void StopBGM(AudioClip ac, bool ReplayLast)
	{
		if(Instance != null)
		{
			Instance.Instance_StopBGM(ac, ReplayLast);
		}
	}
}
