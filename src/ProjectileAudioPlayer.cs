/*
 * Adds sounds to a projectile through AudioController by clip name: onHitClip on each hit that
 * ProjectileAttack reports, and keepPlayClip repeated every playInerval seconds while the
 * component runs.
 */
using UnityEngine;

[RequireComponent(typeof(ProjectileAttack))]
public class ProjectileAudioPlayer : BaseAudioPlayer
{
	[SerializeField]
	private AudioClip keepPlayClip;
	[SerializeField]
	private float playInerval;
	private float nextPlayTime = 0;

	[SerializeField]
	private AudioClip onHitClip;

	void Start()
	{
		ProjectileAttack pa = GetComponent<ProjectileAttack>();
		if(pa != null)
		{
			// The hit handler is registered in Start and removed in OnDestroy, so it stays
			// attached while the component is disabled.
			pa.RegisterOnHit( PlayOnHit );
		}
	}
	void Update()
	{
		if(keepPlayClip != null && Time.time > nextPlayTime)
		{
            AudioController.Play(keepPlayClip.name);
			nextPlayTime = Time.time + playInerval;
		}
	}
	protected override void OnEnable ()
	{
		// Pushes the first repeat one interval ahead, so the repeating clip does not start on the
		// frame the component is enabled.
		nextPlayTime = Time.time + playInerval;
		base.OnEnable ();
	}
	void OnDestroy()
	{
		ProjectileAttack pa = GetComponent<ProjectileAttack>();
		if(pa != null)
		{
			pa.UnregisterOnHit( PlayOnHit );
		}
	}
	
	private void PlayOnHit()
	{
		if(onHitClip != null)
		{
            AudioController.Play(onHitClip.name);
		}
	}
	void OnValidate()
	{
		if(keepPlayClip != null)
		{
			// Raises the interval to at least the clip length, for example a 2 s clip with
			// interval 0.5 becomes 2.
			playInerval = Mathf.Max(playInerval, keepPlayClip.length);
		}
	}
}
