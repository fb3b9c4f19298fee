/*
 * Starts background music through AudioControler when enabled and, if StopOnDisable is set, stops
 * that same clip when disabled, taking the clip from the clip field or from the controller's list
 * by ClipIndex.
 */
using UnityEngine;

public class BGMTrigger : MonoBehaviour
{
	public bool ClipFromComponent = false;
	public bool StopOnDisable = false;

	/// <summary>
	/// 如果使用 Component 的 clip
	/// 不會使用 ClipIndex 去 list 裡找 clip
	/// </summary>
	public int ClipIndex = 0;
	public AudioClip clip = null;
	public bool Loop = true;
	public bool ReplayLast = true;

	void OnEnable()
	{
		if(ClipFromComponent)
		{
			if(clip != null)
				AudioControler.PlayBGM(clip);
		}else
		{
			AudioControler.PlayBGM(ClipIndex, Loop);
		}
	}
	void OnDisable()
	{
		if(StopOnDisable)
		{
			if(ClipFromComponent)
			{
				if(clip != null)
					AudioControler.StopBGM(clip, ReplayLast);
			}else
			{
				AudioControler.StopBGM(ClipIndex, ReplayLast);
			}
		}
	}
}
