/*
 * Adds a click sound to a brick: it subscribes to the BrickGameObject click event in Start,
 * unsubscribes in OnDestroy, and plays onClick through AudioControler.
 */
using UnityEngine;

public class BrickAudioPlayer : BaseAudioPlayer
{
	[SerializeField]
	protected AudioClip onClick;

	void Start()
	{
		BrickGameObject bgo = GetComponent<BrickGameObject>();
		if(bgo)
		{
			bgo.AddOnClickEvent( BrickOnClick );
		}
	}
	void OnDestroy()
	{
		BrickGameObject bgo = GetComponent<BrickGameObject>();
		if(bgo)
		{
			bgo.RemoveOnClickEvent( BrickOnClick );
		}
	}

	private void BrickOnClick(BrickGameObject bgo)
	{
        if(onClick != null)
        {
            AudioControler.PlaySE(onClick);
        }
	}
}
