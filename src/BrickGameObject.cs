/*
 * Controls one board brick. It keeps the brick's grid position, kind and attack flags, passes
 * clicks to a handler, plays a break animation before reporting removal, and shows a fever effect
 * kept in step across bricks. Awake gives each instance an increasing serial number and adds it to
 * the static AllBrickGameObject list, and OnDestroy takes it out. CheckFeverNormalizeTime reads
 * that list so a newly shown fever effect starts at the same animation point as the others.
 * StartMove and EndMove switch the unit animation, hide or show the background sprite, and reapply
 * IsFever, which hides the fever effect while moving. PlayDisappear triggers the break animation,
 * then polls in LateUpdate until the End state before calling onDisappear.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BrickGameObject : MonoBehaviour {
    #region property
    private const string BORDER_SHADER = "Border2D/Border2D_Texture";

    //记录本次战斗的消除顺序
    public static List<BrickGameObject> AllBrickGameObject;
    /// <summary>
    /// Shared counter bumped in each Awake. SN takes the new value, so the first brick created gets
    /// 1, the next 2, and so on.
    /// </summary>
    static int global_sn = 0;
    [HideInInspector]public int SN;//本次战斗的顺序
    
    /// <summary>
    /// Frame of the last fever progress scan. Within one frame, later calls reuse
    /// FeverNormalizeTime instead of scanning again.
    /// </summary>
    protected static int LastCheckFrame = 0;
    protected static float FeverNormalizeTime = 0;

    [HideInInspector]public eBrickKind BrickKind = eBrickKind.None;
    [HideInInspector]public eBrickKind TransformToBrickKind = eBrickKind.None;

    /// <summary>
    /// Both handler lists are filled through the Add methods below, which prevent duplicates.
    /// </summary>
    System.Action<BrickGameObject> onClick;
    System.Action<BrickGameObject> onDisappear;

    [HideInInspector]public int posX;
    [HideInInspector]public int posY;
    [HideInInspector]public bool CastAttack;
    [HideInInspector]public int AttackPowerParameter;

    #region Fever related property & param
    bool _isFever;
    public bool IsFever
    {
        get
        {
            return _isFever;
        }
        // The flag is always stored. The fever object is shown only when not moving. While moving
        // it is forced off, but _isFever is kept so EndMove can restore it.
        set
        {
            _isFever = value;
            if (FeverObject != null)
            {
                if (!IsMoveing)
                {
                    FeverObject.SetActive(_isFever);
                    //设置fever状态 animator progress 时间点
                    if (_isFever && FeverAnimator != null)
                    {
                        // A state hash of 0 keeps the current layer-0 state and only moves its
                        // time to the shared progress, so this brick's effect pulses in step with
                        // the rest.
                        FeverAnimator.Play(0, 0, CheckFeverNormalizeTime());                        
                    }
                }
                else
                    FeverObject.SetActive(false);
            }
        }
    }

    public GameObject FeverObject;
    Animator FeverAnimator;          
    #endregion

    #region Unit related property & param
    GameObject _unitObject;
    public GameObject UnitObject
    {
        get
        {
            return _unitObject;
        }
        // Caches the unit's Animator for move animations, then disables colliders under the brick
        // other than the brick's own, including any on the new unit object.
        set
        {
            _unitObject = value;
            UnitAnim = HelpTools.GetComponentInChildren<Animator>(_unitObject, true);
            DisableChildCollider();
        }
    }

    Animator UnitAnim;
    #endregion 

    TextMesh text;

    /// <summary>
    /// Shared by all bricks. EndMove re-enables a background only while this is true.
    /// </summary>
    public static bool DisplayBrickBack = true;
    SpriteRenderer BrickBack;
    Animator BrickAnimator;

    /// <summary>
    /// Per-frame hook run from LateUpdate. PlayDisappear uses it to poll the break animation.
    /// </summary>
    System.Action UpdateFunction;

    #region animator name param
    public string Brick_NormalState = "Normal";
    public string Brick_EndState = "End";
    public string Brick_BreakTrigger = "Break";
    #endregion

    #endregion

    #region unity 系統函數
    void Awake()
    {
        global_sn++;
        SN = global_sn;

        if (AllBrickGameObject == null)
        {
            AllBrickGameObject = new List<BrickGameObject>();
        }

        AllBrickGameObject.Add(this);        

        BrickBack = GetComponent<SpriteRenderer>();

        //初始化AnimatorController
        BrickAnimator = GetComponent<Animator>();

        //預先紀錄FeverAnimator渲染應用
        if (FeverObject != null)
            FeverAnimator = FeverObject.GetComponent<Animator>();

        if (FeverAnimator != null)
        {
            //要求不顯示錯誤訊息
            FeverAnimator.logWarnings = false;
        }

        //移動時須將UnitObject子物件的contorller關掉
        DisableChildCollider();
    }

    void LateUpdate()
    {
        if (UpdateFunction != null)
            UpdateFunction();
    }

    /// <summary>
    /// Each enable returns the brick to its Normal animation with fever off. Whichever way
    /// IsMoveing was left, both setter branches hide the fever object.
    /// </summary>
    void OnEnable()
    {   //初始化Sprite為預設
        IsFever = false;
        IsMoveing = false;

        if (BrickAnimator != null)
        {
            BrickAnimator.Play(Brick_NormalState);
        }
    }

    /// <summary>
    /// Clears the transform target and attack data so they do not carry over to the brick's next
    /// activation.
    /// </summary>
    void OnDisable()
    {
        //初始化轉換方塊
        TransformToBrickKind = eBrickKind.None;
        CastAttack = false;
        AttackPowerParameter = 0;
    }

    void OnMouseDown()
    {
        if (onClick != null)
        {
            onClick(this);
        }
    }

    void OnDestroy()
    {
        if (AllBrickGameObject != null)
        {
            AllBrickGameObject.Remove(this);
        }        
    }
    #endregion

    public bool IsMoveing { get; protected set; }

    /// <summary>
    /// Sets walking, slow blink and a walking speed of 1 on the unit Animator, if there is one.
    /// </summary>
    public void StartMove()
    {//待移動過程中會關閉
        IsMoveing = true;

        //設定UnitAnimator動畫
        if (UnitAnim != null)
        {
            UnitAnim.SetTrigger(BattleSetting.AnimationSetting.Walking_Hash);
            UnitAnim.SetTrigger(BattleSetting.AnimationSetting.Exp_Blink_Slow_Hash);
            UnitAnim.SetFloat(BattleSetting.AnimationSetting.WalkingSpeed_Hash, 1);
        }

        //設定背景開關
        if (BrickBack != null && UnitObject != null)
        {
            BrickBack.enabled = false;
        }

        //移動時要關掉fever的效果
        IsFever = IsFever;
    }

    public void EndMove()
    {
        IsMoveing = false;

        if (UnitAnim != null)
        {
            UnitAnim.SetTrigger(BattleSetting.AnimationSetting.DefaultState_Hash);
            UnitAnim.SetTrigger(BattleSetting.AnimationSetting.Exp_Blink_Slow_Hash);
        }

        if (BrickBack != null && DisplayBrickBack)
        {
            BrickBack.enabled = true;
        }

        // With IsMoveing now false, the setter shows the fever object again if the flag is set and
        // resyncs its animation time.
        IsFever = IsFever;
    }

    /// <summary>
    /// Add onDisappear handlers before calling. Without an Animator they fire at once. Removing
    /// before adding keeps a second call from adding a second poll.
    /// </summary>
    public void PlayDisappear()//設定 Disappear Aniimation ，特定Input時，先設定handle再call
    {        
        if (BrickAnimator != null)
        {//設定消失特效            
            UpdateFunction -= WaitDiapperEffectEnd;
            UpdateFunction += WaitDiapperEffectEnd;
            BrickAnimator.SetTrigger(Brick_BreakTrigger);
        }
        else
        {//沒有消失動畫
            if (onDisappear != null)
                onDisappear(this);
        }
    }

    /// <summary>
    /// Runs each LateUpdate while subscribed and checks only layer 0.
    /// </summary>
    void WaitDiapperEffectEnd()
    {        
        if (BrickAnimator != null)
        {
            // When the Animator reaches the End state, this branch unsubscribes the poll and calls
            // onDisappear once.
            if (BrickAnimator.GetCurrentAnimatorStateInfo(0).IsName(Brick_EndState))
            {
                UpdateFunction -= WaitDiapperEffectEnd;
                if (onDisappear != null)
                    onDisappear(this);
            }
        }
        else
        {
            // If the Animator is gone, stop polling and report the removal right away.
            UpdateFunction -= WaitDiapperEffectEnd;
            if (onDisappear != null)
                onDisappear(this);
        }
    }

    public void SetText(string content)
    {
        if (text == null)
        {
            text = GetComponentInChildren<TextMesh>();
        }

        if (text != null)
        {
            text.text = content;
        }
    }

    /// <summary>
    /// Returns the layer-0 normalized time of the first listed brick that is active and has an
    /// active fever Animator. Example: if that brick reads 2.25, meaning two loops plus a quarter,
    /// the caller's effect starts at 2.25 and lands on the same quarter point. If no brick
    /// qualifies, the last stored value is returned, which starts at 0.
    /// </summary>
    protected static float CheckFeverNormalizeTime()//確認FeverAnimator 的播放進度
    {
        if (LastCheckFrame != Time.frameCount)
        {
            LastCheckFrame = Time.frameCount;
            if (AllBrickGameObject != null)
            {
                foreach (BrickGameObject brickGameObject in AllBrickGameObject)
                {
                    if (brickGameObject.gameObject.activeInHierarchy
                        && brickGameObject.FeverAnimator != null
                        && brickGameObject.FeverAnimator.gameObject.activeInHierarchy)
                    {
                        FeverNormalizeTime = brickGameObject.FeverAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                        break;
                    }
                }
            }
        }

        return FeverNormalizeTime;
    }

    /// <summary>
    /// Leaves the brick's own 2D and 3D colliders alone and disables every other collider under it,
    /// including those on inactive children.
    /// </summary>
    void DisableChildCollider()
    {
        foreach (Collider2D collider2d in GetComponentsInChildren<Collider2D>(true))
        {
            if (collider2d != this.collider2D)
                collider2d.enabled = false;
        }

        foreach (Collider collider3d in GetComponentsInChildren<Collider>(true))
        {
            if (collider3d != this.collider)
                collider3d.enabled = false;
        }
    }

    #region 事件
    /// <summary>
    /// Removing before adding keeps a handler from being subscribed twice.
    /// </summary>
    public void AddOnClickEvent(System.Action<BrickGameObject> onClickEvent)
    {
        onClick -= onClickEvent;
        onClick += onClickEvent;
    }

    public void RemoveOnClickEvent(System.Action<BrickGameObject> onClickEvent)
    {
        onClick -= onClickEvent;
    }

    public void AddOnDisappearEvent(System.Action<BrickGameObject> onDisappearEvent)
    {
        onDisappear -= onDisappearEvent;
        onDisappear += onDisappearEvent;
    }

    public void RemoveOnDisappearEvent(System.Action<BrickGameObject> onDisappearEvent)
    {
        onDisappear -= onDisappearEvent;
    }
    #endregion
}
