/*
 * Plays one sound effect through AudioControler on enable and another on disable, skipping either
 * one when its clip is empty; subclasses override these hooks and call base.
 */
using UnityEngine;

public class BaseAudioPlayer : MonoBehaviour
{
    [SerializeField]
    protected AudioClip onEnable;
    [SerializeField]
    protected AudioClip onDisable;

    protected virtual void OnEnable()
    {
        if(onEnable != null)
        {
            AudioControler.PlaySE(onEnable);
        }
    }

    protected virtual void OnDisable()
    {
        if(onDisable != null)
        {
            AudioControler.PlaySE(onDisable);
        }
    }
}
