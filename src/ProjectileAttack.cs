/*
 * Drives one 2D projectile. It moves each frame through a swappable MoveAction, damages living
 * UnitTriggerReceiver targets it touches, plays hit effects, and hands itself to ProjectilePool
 * after leaving view or finishing its hit. Enable picks straight or homing movement from Type.
 * OnTriggerEnter2D either keeps a Penetrate projectile flying while spawning pooled effect copies,
 * or stops any other type and waits for HitEffect. Update and WatchHitEffect decide when recycling
 * may happen, and a static list of instances lets ClearAll, PauseAll and UnpauseAll act on every
 * projectile at once.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent( typeof( Renderer ) )]
[RequireComponent( typeof( Collider2D ) )]
public class ProjectileAttack : MonoBehaviour
{
	/// <summary>
	/// Holds every instance from Awake until OnDestroy; the static helpers iterate it.
	/// </summary>
	private static List<ProjectileAttack> allProjectile = new List<ProjectileAttack>();
	/// <summary>
	/// The most finished Penetrate hit effects kept for reuse; any further ones are destroyed.
	/// </summary>
	private const int HIT_EFFECT_POOL_COUNT = 3;

	public enum eProjectileType
	{
		Normal,
		Penetrate,
		Trace,
	}

	public float Speed = 5;
	protected float LeaveScreenDelay;
	protected float RecycleTime;
	public DamageInfo DMGInfo;
	[HideInInspector]
	public eProjectileType Type;

	private System.Action MoveAction;
	private System.Action onHitDelegate;

	public SimpleEffectPlayer Main;
	public SimpleEffectPlayer HitEffect;
	private List<SimpleEffectPlayer> currentHitEffectObject = new List<SimpleEffectPlayer>();
	private List<SimpleEffectPlayer> usedHitEffectObject = new List<SimpleEffectPlayer>();
	/// <summary>
	/// True while HitEffect or any spawned copy is still playing; while set, it holds back
	/// recycling in Update.
	/// </summary>
	private bool isHitEffectDisplaying = false;

	public Unit_Charactor TraceUnit;
	protected bool isVisibile = true;

	private void Awake()
	{
		allProjectile.Add( this );
	}

	private void Start()
	{
		// Make sure everything is right
		collider2D.isTrigger = true;
	}

	protected void Update()
	{
		// Move projectile
		if( null != MoveAction )
		{
			MoveAction();
		}

		// Check hit effect's life, trigger recycle
		WatchHitEffect();

		// if doesn't normal playback and leave screen too long time, recycle
		if( !isVisibile && Time.time > RecycleTime )
		{
			// If the delay has passed but an effect is still playing, only movement stops, and the
			// check repeats each frame until the effect ends.
			if( !isHitEffectDisplaying )
			{
				Recycle();
			}
			else
			{
				MoveAction = null;
			}
		}
	}

	public void Enable()
	{
		isVisibile = true;
		gameObject.SetActive( true );
		enabled = true;
		collider2D.enabled = true;

		if( null != Main )
		{
			Main.Play();
		}

		if( null != HitEffect )
		{
			HitEffect.Stop();
		}

		// Setup behavior of projectile
		switch( Type )
		{
			// Any type other than Trace, including Penetrate, flies straight along
			// transform.right.
			default:
			{
				// For more flexible movement, assign it to delegate
				MoveAction = MoveForward;
				break;
			}
			case eProjectileType.Trace:
			{
				// For more flexible movement, assign it to delegate
				MoveAction = Tracing;
				break;
			}
		}
	}

	public void Disable()
	{
		if( null != HitEffect )
		{
			HitEffect.Stop();

			foreach( SimpleEffectPlayer hit in currentHitEffectObject )
			{
				hit.Stop();
			}

			// Runs right after the stops so finished copies move into the pool or are destroyed
			// before the object is deactivated.
			WatchHitEffect();
		}

		if( null != Main )
		{
			Main.Stop();
		}

		gameObject.SetActive( false );
		enabled = false;
	}

	#region Movement
	protected void MoveForward()
	{
		transform.position += transform.right * Speed * Time.deltaTime;
	}

	protected void Tracing()
	{
		if( null != TraceUnit )
		{
			if( TraceUnit.IsAlive )
			{
				// Always lock to target, you cannot get out of my scope!
				transform.right = ( (Vector2)TraceUnit.WorldPos - (Vector2)transform.position ).normalized;
			}
			else
			{
				// A dead target is dropped, after which the projectile keeps its last heading and
				// flies straight.
				TraceUnit = null;
			}
		}

		MoveForward ();
	}
	#endregion

	private void WatchHitEffect()
	{
		if( null == HitEffect )
		{
			isHitEffectDisplaying = false;
			return;
		}

		if( HitEffect.isPlaying == true )
		{
			isHitEffectDisplaying = true;
			return;
		}
		else
		{
			HitEffect.Stop();
		}

		isHitEffectDisplaying = false;
		int i = 0;
		if( currentHitEffectObject.Count > 0 )
		{
			// i only advances for kept entries, because RemoveAt shifts the next entry into slot
			// i.
			while( i < currentHitEffectObject.Count )
			{
				// The Equals check catches effects whose GameObject has been destroyed, which
				// Unity reports as equal to null.
				if( null != currentHitEffectObject[i] && !currentHitEffectObject[i].Equals( null ) )
				{
					if( currentHitEffectObject[i].isPlaying == true )
					{
						isHitEffectDisplaying = true;
						++i;
					}
					else
					{
						currentHitEffectObject[i].Stop();
						if( usedHitEffectObject.Count < HIT_EFFECT_POOL_COUNT )
						{
							usedHitEffectObject.Add( currentHitEffectObject[i] );
						}
						else
						{
							Destroy( currentHitEffectObject[i].gameObject );
						}

						currentHitEffectObject.RemoveAt( i );
					}
				}
				else
				{
					currentHitEffectObject.RemoveAt( i );
				}
			}

			// Pooled copies that are still playing also keep isHitEffectDisplaying true.
			foreach( SimpleEffectPlayer hit in usedHitEffectObject )
			{
				if( hit.isPlaying == true )
				{
					isHitEffectDisplaying = true;
				}
			}
		}
	}

	// Collision detection
	protected void OnTriggerEnter2D(Collider2D other)
	{
		// Make sure this should work
		if( !enabled )
		{
			return;
		}

		// OnTriggerEnter2D can't fire gameobject setActive(false), so we use this trick 
		UnitTriggerReceiver target = other.GetComponent<UnitTriggerReceiver>();
		// Hits only living targets. A Penetrate projectile stays enabled and deals damage once for
		// each target it enters.
		if (target != null && target.IsAlive) {
						//can not damage destroying target any more
						target.Damaged (DMGInfo);

						if (null != onHitDelegate) {
								onHitDelegate ();
						}

						switch (Type) {
						case eProjectileType.Penetrate:
								if (null != HitEffect) {
										SimpleEffectPlayer currentEffect = null;
										// Takes the first non-null pooled effect and discards null
										// entries on the way. A new copy is instantiated from
										// HitEffect only when the pool yields none.
										if (usedHitEffectObject.Count != 0) {
												while (usedHitEffectObject.Count > 0) {
														if (null != usedHitEffectObject [0]) {
																currentEffect = usedHitEffectObject [0];
																usedHitEffectObject.RemoveAt (0); 
																break;
														} else {
																usedHitEffectObject.RemoveAt (0);
														}
												}
										}

										if (null == currentEffect) {
												currentEffect = Instantiate (HitEffect) as SimpleEffectPlayer;
										}

										currentHitEffectObject.Add (currentEffect);

										currentEffect.transform.position = transform.position;
										currentEffect.transform.localScale = currentEffect.transform.lossyScale;
										currentEffect.Play ();
								}
								break;
						default:
								if (null != HitEffect) {
										HitEffect.Play ();
										if (null != Main) {
												Main.Stop ();
										}

										// Hide it
										isVisibile = false;
										// Stops movement and collisions but keeps the object until
										// the hit effect ends. RecycleTime is only set by
										// OnBecameInvisible, so once it lies in the past, Update
										// recycles as soon as WatchHitEffect reports nothing
										// playing.
										MoveAction = null;
										collider2D.enabled = false;
								} else {
										// Without a hit effect there is nothing to wait for, so
										// the projectile is recycled at once.
										Recycle ();
										enabled = false;
								}
								break;
						}
				}
	}

	// Leave screen delay recycle
	protected void Recycle()
	{
		ProjectilePool.Recycle( this );
	}

	// Should hide to avoid unknow behavior
	protected void OnBecameInvisible()
	{
		// Give a recycle delay time, however it still able to get focus
		isVisibile = false;
		// isVisibile stays false until the next Enable, even if the projectile comes back into
		// view, so it is recycled LeaveScreenDelay seconds after first leaving view.
		RecycleTime = Time.time + LeaveScreenDelay;
	}

	public void RegisterOnHit( System.Action del )
	{
		// Removing before adding keeps a delegate from being registered twice, so each hit calls
		// it only once.
		onHitDelegate -= del;
		onHitDelegate += del;
	}
	
	public void UnregisterOnHit( System.Action del )
	{
		onHitDelegate -= del;
	}

	public void FaceToDirection( Vector3 direction )
	{
		transform.right = direction.normalized;
	}

	private void OnDestroy()
	{
		allProjectile.Remove( this );
	}

	public static void ClearAll()
	{
		foreach( ProjectileAttack p in allProjectile )
		{
			p.Recycle();
		}
	}

	public static void PauseAll()
	{
		foreach( ProjectileAttack p in allProjectile )
		{
			// Disabling the component stops Update, which freezes movement and recycle timing, and
			// OnTriggerEnter2D also returns early while disabled.
			p.enabled = false;
		}
	}

	public static void UnpauseAll()
	{
		foreach( ProjectileAttack p in allProjectile )
		{
			// Inactive projectiles, such as ones turned off by Disable, stay disabled.
			if( p.gameObject.activeInHierarchy )
			{
				p.enabled = true;
			}
		}
	}
}
