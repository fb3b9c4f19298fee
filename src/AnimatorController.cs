/*
 * Watches the Animator on the same object and reports when any layer's current state changes, plus
 * a narrower report when the new state has the EndTag tag. LateUpdate compares each layer's state
 * hash against currentState and, on a difference, calls the state-change handlers and then records
 * the new hash. Registering a tag-end handler also registers EndDetect as a state-change handler,
 * so tag-end reports reuse the same change detection. Registering enables the component, so
 * LateUpdate polls. Removing the last state-change handler disables it. The rest are thin wrappers
 * for triggers, Play and state queries.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Animator))]
public class AnimatorController : MonoBehaviour
{
    /// <summary>
    /// Points at the controller whose callbacks are running, so a handler can find its source. It
    /// is null outside a callback.
    /// </summary>
    public static AnimatorController current = null;

    /// <summary>
    /// Holds one remembered state name hash per Animator layer. Awake resizes it to layerCount, and
    /// it starts as zeros, so the first LateUpdate reports every layer whose state hash is not 0.
    /// </summary>
    private int[] currentState = new int[0];

    Action<int, AnimatorStateInfo> stateChangeDelegate;

    Action<int> stateTagEndDelegate;

    Animator animator;

    public string EndTag = "End";

    public string DefaultTrigger;

    void Awake()
    {
        animator = GetComponent<Animator>();
        currentState = new int[animator.layerCount];
    }

    void LateUpdate()
    {
        if (animator.enabled)
        {
            AnimatorStateInfo stateInfo;
            for (int i = 0; i < animator.layerCount; i++)
            {
                stateInfo = animator.GetCurrentAnimatorStateInfo(i);

                // A change is reported only when the hash differs. Re-entering the same state, or
                // staying in it, raises nothing.
                if (currentState[i] != stateInfo.nameHash)
                {
                    SendStateChange(i, stateInfo);
                    currentState[i] = stateInfo.nameHash;
                }
            }
        }
    }

    void OnEnable()
    {
        if (this.enabled == false)
        {
            CheckState();
        }
    }

    /// <summary>
    /// Seeds the remembered hashes from the state each layer is moving into.
    /// </summary>
    void CheckState()
    {
        for (int i = 0; i < animator.layerCount; i++)
        {
            currentState[i] = animator.GetNextAnimatorStateInfo(i).nameHash;
        }
    }

    void SendStateChange(int layer, AnimatorStateInfo stateInfo)
    {
        // current is set only for the duration of the delegate call and then cleared.
        current = this;
        if (stateChangeDelegate != null)
        {
            stateChangeDelegate(layer, stateInfo);
        }
        current = null;
    }

    void SendStateTagEnd(int layer)
    {
        current = this;
        if (stateTagEndDelegate != null)
        {
            stateTagEndDelegate(layer);
        }
        current = null;
    }

    /// <summary>
    /// Null or empty trigger names are ignored, so SetDefaultTrigger does nothing while
    /// DefaultTrigger is unset.
    /// </summary>
    public void SetTrigger(string trigger)
    {
        if (string.IsNullOrEmpty(trigger) == false)
        {
            animator.SetTrigger(trigger);
        }
    }

    public void SetDefaultTrigger()
    {
        SetTrigger(DefaultTrigger);
    }

    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
    {   //為提供canceltrigger功能
        return animator.GetCurrentAnimatorStateInfo(layerIndex);
    }

    /// <summary>
    /// The IsName and IsTag overloads answer false while the object is inactive in the hierarchy,
    /// without asking the Animator.
    /// </summary>
    public bool IsName(int layer, int nameHash)
    {
        if (gameObject.activeInHierarchy)
        {
            return animator.GetCurrentAnimatorStateInfo(layer).nameHash == nameHash;
        }

        return false;
    }

    public bool IsName(int layer, string name)
    {
        if (gameObject.activeInHierarchy)
        {
            return animator.GetCurrentAnimatorStateInfo(layer).IsName(name);
        }

        return false;
    }

    public bool IsTag(int layer, string tag)
    {
        if (gameObject.activeInHierarchy)
        {
            return animator.GetCurrentAnimatorStateInfo(layer).IsTag(tag);
        }

        return false;
    }

    public void ChangeState(string stateName)
    {
        animator.Play(stateName);
    }

    public void ChangeState(string stateName, int layer)
    {
        animator.Play(stateName, layer);
    }

    public void ChangeState(string stateName, int layer, float normalizedTime)
    {
        animator.Play(stateName, layer, normalizedTime);
    }

    public void ChangeState(int nameHash)
    {
        animator.Play(nameHash);
    }

    public void ChangeState(int nameHash, int layer)
    {
        animator.Play(nameHash, layer);
    }

    public void ChangeState(int nameHash, int layer, float normalizedTime)
    {
        animator.Play(nameHash, layer, normalizedTime);
    }

    /// <summary>
    /// Runs as a state-change handler. It turns a change into a tag-end report when the newly
    /// entered state has EndTag.
    /// </summary>
    void EndDetect(int layer, AnimatorStateInfo stateInfo)
    {
        if (stateInfo.IsTag(EndTag))
        {   //動畫的狀態標籤為	EndTag設定
            SendStateTagEnd(layer);
        }
    }

    #region 控制State切换时的回调函数
    public void RegisterStateChangeDelegate(System.Action<int, AnimatorStateInfo> del)
    {
        stateChangeDelegate -= del;
        stateChangeDelegate += del;
        // Enabling the component resumes per-frame polling in LateUpdate.
        this.enabled = true;
    }

    public void UnregisterStateChangeDelegate(System.Action<int, AnimatorStateInfo> del)
    {
        stateChangeDelegate -= del;

        if (stateChangeDelegate == null && stateChangeDelegate == null)
        {
            this.enabled = false;
        }
    }

    public void RegisterStateTagEndDelegate(System.Action<int> del)
    {
        stateTagEndDelegate -= del;
        stateTagEndDelegate += del;
        this.enabled = true;

        // RegisterStateChangeDelegate removes before adding, so EndDetect stays subscribed once no
        // matter how many tag-end handlers register.
        RegisterStateChangeDelegate(EndDetect);
    }

    public void UnregisterStateTagEndDelegate(System.Action<int> del)
    {
        stateTagEndDelegate -= del;

        // EndDetect is removed only after the last tag-end handler is gone.
        if (stateTagEndDelegate == null)
        {
            UnregisterStateChangeDelegate(EndDetect);
        }

        // Disables polling only if no state-change handler, including EndDetect, remains.
        if (stateChangeDelegate == null && stateChangeDelegate == null)
        {
            this.enabled = false;
        }
    }
    #endregion
}
