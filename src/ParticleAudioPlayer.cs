/*
 * Plays sounds by clip name through AudioController for a particle system: one on each particle
 * collision, and a repeating clip while the system is alive, no sooner than Interval seconds
 * apart.
 */
using UnityEngine;

public class ParticleAudioPlayer : BaseAudioPlayer
{
    [SerializeField]
    private AudioClip KeepPlayClip;
    [SerializeField]
    private float Interval;
    private float nextPlayTime = 0f;

    [SerializeField]
    private AudioClip CollisionClip;

    void OnParticleCollision(GameObject other)
    {
        if(CollisionClip)
        {
            AudioController.Play(CollisionClip.name);
        }
    }

    void Update()
    {
        if(KeepPlayClip != null && Time.time > nextPlayTime && particleSystem != null && particleSystem.IsAlive())
        {
            AudioController.Play(KeepPlayClip.name);
            nextPlayTime = Time.time + Interval;
        }
    }

    void OnValidate()
    {
        if(KeepPlayClip != null)
        {
            // Raises Interval to at least the clip length so a repeat never starts before the last
            // one ends; for example, a 1.5 s clip with Interval 1 gives 1.5.
            Interval = Mathf.Max(Interval, KeepPlayClip.length);
        }
    }
}
