/*
 * Drives a unit's sprite Animator: it fires triggers and float parameters for walking, attacking,
 * being hit and facial expressions, and handles animation event tags to apply hit damage and to
 * end hurt states. Parameter and state names are hashed once in an AnimatorSetting that every
 * instance reads through the static DefaultSetting. Assigning Entity sets Anim, and the Anim
 * setter registers AnimEventTag with an Animation_EventReceiver, pushes the speed parameters and
 * caches the child SpriteRenderers used for tinting. Damage and healing tint those sprites red or
 * green, and Run or UnitUpdateColor ticks a flash delegate that restores the status colour after
 * 0.1 seconds.
 */
using UnityEngine;
using System;

/// <summary>
/// 播放動畫
/// </summary>
public class AnimUnit:ActionUnit
{
    /// <summary>
    /// Lazily creates a default setting on first read. The parameterless constructor only sets
    /// three event tag strings, so every hash stays 0 and HitPoint_EventTag stays unset until a
    /// fully built setting is assigned through the setter.
    /// </summary>
    public static AnimatorSetting DefaultSetting
    {
        get
        {
            if (_defaultSetting == null)
                _defaultSetting = new AnimatorSetting();
            return _defaultSetting;
        }
        set { _defaultSetting = value; }
    }
    private static AnimatorSetting _defaultSetting;
    public class AnimatorSetting
    {
        public enum UnitPivot
        {
            TopLeft, Top, TopRight,
            Left, Center, Right,
            BottomLeft, Bottom, BottomRight
        }
        /// <summary>
        /// Chooses which point of a grid cell the entity is drawn at; GetPivotOffset turns it into
        /// an offset.
        /// </summary>
        public UnitPivot Pivot = UnitPivot.Center;

        public int DefaultState_Hash { get; protected set; }
        public int Walking_Hash { get; protected set; }
        public int WalkingSpeed_Hash { get; protected set; }
        public int Attack_Hash { get; protected set; }
        public int AttackSpeed_Hash { get; protected set; }
        public int BeHit_Hash { get; protected set; }
        public string Start_EventTag { get; protected set; }
        public string End_EventTag { get; protected set; }
        public string AttackStart_EventTag { get; protected set; }
        public string HitPoint_EventTag { get; protected set; }
        public int Damaged_AnimatorTag_Hash { get; protected set; }
        public int Cheer_Hash { get; protected set; }
        public int Exp_Anger_Hash { get; protected set; }
        public int Exp_Blink_Slow_Hash { get; protected set; }
        public int Exp_Blink_Double_Hash { get; protected set; }
        public int Exp_Blink_Quick_Hash { get; protected set; }
        public int Exp_Dizzy_Hash { get; protected set; }
        public int Exp_Cheer_Hash { get; protected set; }

        public AnimatorSetting()
        {
            Start_EventTag = "Start";
            End_EventTag = "End";
            AttackStart_EventTag = "AttackStart";
        }
        /// <summary>
        /// Parameter and state names are stored as Animator.StringToHash values because the trigger
        /// and float calls below take hashes. Event tags stay as strings because AnimEventTag
        /// compares them as text.
        /// </summary>
        public AnimatorSetting(UnitPivot pivot,
                                      string defaultState,
                                      string walkingParam,
                                      string moveSpeedParam,
                                      string attackParam,
                                      string attackSpeedParam,
                                      string beHitParam,

                                      string startEvent,
                                      string endEvent,
                                      string attackStartEvent,
                                      string hitPointEvent,
                                      string dmgTag,
                                      string CheerParam,
                                      string ExpAngerParam,
                                      string ExpBlinkSlowParam,
                                      string ExpBlinkDoubleParam,
                                      string ExpBlinkQuickParam,
                                      string ExpDizzyParam,
                                      string ExpCheerParam)
        {
            Pivot = pivot;
            DefaultState_Hash = Animator.StringToHash(defaultState);
            Walking_Hash = Animator.StringToHash(walkingParam);
            WalkingSpeed_Hash = Animator.StringToHash(moveSpeedParam);
            Attack_Hash = Animator.StringToHash(attackParam);
            AttackSpeed_Hash = Animator.StringToHash(attackSpeedParam);
            BeHit_Hash = Animator.StringToHash(beHitParam);

            AttackStart_EventTag = attackStartEvent;
            HitPoint_EventTag = hitPointEvent;
            Start_EventTag = startEvent;
            End_EventTag = endEvent;
            // The damage tag is hashed because AnimEventTag compares it with
            // AnimatorStateInfo.tagHash, not with a string.
            Damaged_AnimatorTag_Hash = Animator.StringToHash(dmgTag);
            Cheer_Hash = Animator.StringToHash(CheerParam);
            Exp_Anger_Hash = Animator.StringToHash(ExpAngerParam);
            Exp_Blink_Slow_Hash = Animator.StringToHash(ExpBlinkSlowParam);
            Exp_Blink_Double_Hash = Animator.StringToHash(ExpBlinkDoubleParam);
            Exp_Blink_Quick_Hash = Animator.StringToHash(ExpBlinkQuickParam);
            Exp_Dizzy_Hash = Animator.StringToHash(ExpDizzyParam);
            Exp_Cheer_Hash = Animator.StringToHash(ExpCheerParam);
        }
        /// <summary>
        /// Returns the offset from the cell centre to the pivot, half a grid cell along each axis,
        /// with z left at 0. Example: with grid width 2 and height 1, TopLeft gives (-1, 0.5, 0).
        /// Center and any unlisted value give zero.
        /// </summary>
        public Vector3 GetPivotOffset()
        {

            float width = UnitManager.Get_GridWidth();
            float height = UnitManager.Get_GridHeight();

            switch (Pivot)
            {
                case UnitPivot.TopLeft: return new Vector3(-width / 2, height / 2);
                case UnitPivot.Top: return new Vector3(0, height / 2);
                case UnitPivot.TopRight: return new Vector3(width / 2, height / 2);
                case UnitPivot.Left: return new Vector3(-width / 2, 0);
                case UnitPivot.Right: return new Vector3(width / 2, 0);
                case UnitPivot.BottomLeft: return new Vector3(-width / 2, -height / 2);
                case UnitPivot.Bottom: return new Vector3(0, -height / 2);
                case UnitPivot.BottomRight: return new Vector3(width / 2, -height / 2);
                case UnitPivot.Center:
                default: return Vector3.zero;
            }
        }
    }
    public Vector3 LWeaponTip;
    public Vector3 RWeaponTip;

    public float _lastDamageTime;
    /// <summary>
    /// 攻擊次數,與動畫綁定 record Attack Unit
    /// </summary>
    public int hitCount = 1;

    //sprite
    SpriteRenderer[] sprites = new SpriteRenderer[0];

    #region Renderer控制
    public override GameObject Entity
    {
        get
        {
            return base.Entity;
        }
        set
        {
            // After storing the entity, the setter mirrors its local scale by direction. Left
            // keeps a positive x scale, and every other direction flips x to -1, with both scaled
            // by EntityScale. Assigning Anim then runs the event registration in the Anim setter.
            base.Entity = value;
            if(Entity != null)
            {
                Anim = Entity.GetComponentInChildren<Animator>();
                switch(Direction)
                {
                    case eDirection.Left:
                        Entity.transform.localScale = Vector3.one * EntityScale;
                        break;
                    case eDirection.Right: //上或右則為默認,不用翻轉
                    default:
                        Entity.transform.localScale = new Vector3(-1, 1, 1) * EntityScale;
                        break;
                }
                
                if(Anim != null
                    && Anim.renderer != null)
                {
                    // The bounds centre is converted into the entity's local space, so
                    // SpriteBounds.center is relative to the entity and not to the world.
                    SpriteBounds = Anim.renderer.bounds;
                    SpriteBounds.center = Entity.transform.InverseTransformPoint(SpriteBounds.center);
                }
            }
            else
            {
                Anim = null;
            }
            // Show runs ColorFlash once, which re-applies the current status colour to the newly
            // cached sprites.
            Show();
        }
    }
    private Animator _anim;
    public virtual Animator Anim
    {
        get
        {
            return _anim;
        }
        // Before replacing the animator, the setter unregisters AnimEventTag from the old receiver
        // so events from a discarded animator no longer reach this unit. For a new animator it
        // adds a receiver if none exists, registers the handler, pushes the current speeds and
        // caches the child sprites, including inactive ones.
        protected set
        {
            if (_anim != null)
            {
                // When the new value is null, sprites stays null. ChangeColor checks for this.
                sprites = null;

                //remove Events
                Animation_EventReceiver animEvents;
                animEvents = _anim.GetComponent<Animation_EventReceiver>();
                if (animEvents)
                    animEvents.UnregisterEvent(AnimEventTag);
            }
            _anim = value;

            if (_anim != null)
            {
                Animation_EventReceiver animEvents;
                animEvents = _anim.GetComponent<Animation_EventReceiver>();
                if (!animEvents)
                    animEvents = _anim.gameObject.AddComponent<Animation_EventReceiver>();
                animEvents.RegisterEvent(AnimEventTag);

                SetAttackSpeed();
                SetMoveSpeed();

                sprites = _anim.GetComponentsInChildren<SpriteRenderer>(true);
            }
            //動畫初始化
            StopWalk();
        }
    }
    /// <summary>
    /// A nonzero attack speed is floored at 1, so 0.5 becomes 1 and 1.8 stays 1.8. A speed of 0
    /// also sends 1.
    /// </summary>
    private void SetAttackSpeed()
    {
        if (Anim != null)
        {
            float attackSpeed = 1.0f;
            if (this.Attribute.AttackSpeed != 0)
                attackSpeed = Mathf.Max(attackSpeed, this.Attribute.AttackSpeed);
            Anim.SetFloat(DefaultSetting.AttackSpeed_Hash, attackSpeed);
        }
    }
    private void SetMoveSpeed()
    {
        if (Anim != null)
        {
            // The walking speed parameter never drops below 0.1, so a MoveSpeed of 0 sends 0.1.
            Anim.SetFloat(DefaultSetting.WalkingSpeed_Hash, Mathf.Max(0.1f, MoveSpeed));
        }
    }
    #endregion Renderer控制
 
    #region 招式控制
    /// <summary>
    /// Without an animator the base rule applies. Otherwise movement is blocked only while the
    /// current state on layer 0 carries the literal tag "Hurt".
    /// </summary>
    public override bool CanMove()
    {
        if (Anim == null)
            return base.CanMove();

        if (Anim.GetCurrentAnimatorStateInfo(0).IsTag("Hurt"))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Attacking is read from the "Attack" tag of the state on layer 0. StopWalk depends on this so
    /// it does not interrupt an attack.
    /// </summary>
    public override bool IsAttacking()
    {
        if (Anim == null)
            return base.IsAttacking();

        if (Anim.GetCurrentAnimatorStateInfo(0).IsTag("Attack"))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Only the triggers are fired here. Damage is applied later, when the animation raises the hit
    /// point event handled in AnimEventTag.
    /// </summary>
    public override void PlayAttack()
    {
        if (Anim != null)
        {
            Anim.SetTrigger(DefaultSetting.Attack_Hash);
            Anim.SetTrigger(DefaultSetting.Exp_Anger_Hash);
        }
    }
    public override void StopAllCast()
    {
        // The attack action is cancelled even when no animator is bound.
        this.AttackAction.CancelAction();
        if (Anim != null)
        {
            this.StopWalk();
        }
    }
    public override void StartWalk()
    {
        if (Anim != null)
        {
            // The walk trigger fires only when the unit is not already in a "Walk"-tagged state,
            // so repeated calls do not re-fire it.
            bool change = !Anim.GetCurrentAnimatorStateInfo(0).IsTag("Walk");
            if (change)
            {
                Anim.SetTrigger(DefaultSetting.Walking_Hash);
                Anim.SetTrigger(DefaultSetting.Exp_Blink_Slow_Hash);
            }
        }
    }
    /// <summary>
    /// Random.Range with int bounds excludes 3, so idx is 0, 1 or 2, and one of the three blink
    /// triggers is chosen with equal odds. Nothing is fired while attacking.
    /// </summary>
    public override void StopWalk()
    {
        if (Anim != null && !IsAttacking())
        {
            int idx = UnityEngine.Random.Range(0, 3);
            if (idx == 0)
                Anim.SetTrigger(DefaultSetting.Exp_Blink_Slow_Hash);
            else if (idx == 1)
                Anim.SetTrigger(DefaultSetting.Exp_Blink_Double_Hash);
            else
                Anim.SetTrigger(DefaultSetting.Exp_Blink_Quick_Hash);
        }
    }
    #endregion 招式控制

    #region 受傷控制
    /// <summary>
    /// A positive value fires the hit and dizzy triggers and starts a red flash. A negative value
    /// is treated as healing and starts a green flash. Zero only re-applies the status colour.
    /// </summary>
    public override void Damaged(int value)
    {
        base.Damaged(value);
        
        if (value > 0)
        {
            if (Anim != null)
            {
                Anim.SetTrigger(DefaultSetting.BeHit_Hash);
                Anim.SetTrigger(DefaultSetting.Exp_Dizzy_Hash);
            }
            StartDamageFlash();
        }
        else if(value<0)
        {
            StartHealFlash();
        }
        else
            this.ChangeColor(this.Attribute.GetStatusColor());
    }

    /// <summary>
    /// Tints every cached sprite. A null array is skipped, and so are destroyed entries.
    /// </summary>
    public void ChangeColor(Color newColor)
    {
        if (sprites == null)
            return;
        foreach (var sprite in sprites)
        {
            if (sprite != null)
                sprite.color = newColor;
        }
    }
    #endregion 受傷控制

    #region Delegate
    public override void Hide()
    {
    }
    public override void Show()
    {
        this.ColorFlash();
    }

    public override void RefreshEntity()
    {
        // The Equals(null) check also catches a destroyed Unity object that is not a C# null. The
        // z component is the y coordinate of the pivot point, so units lower on screen get a
        // smaller z. Example: WorldPos (3,2,0), zero offset, Size 1, Bottom pivot with grid height
        // 1 gives (3, 1.5, 1.5).
        if(Entity!=null && !Entity.Equals(null))
            Entity.transform.position = this.WorldPos + this.WorldPosOffset
            + DefaultSetting.GetPivotOffset() * (float)Size
            + Vector3.forward * (WorldPos.y + DefaultSetting.GetPivotOffset().y * Size);
    }

    public override void Pause()
    {
        // Pausing disables the Animator, which freezes the animation. Unpause enables it again.
        if (Anim != null)
            Anim.enabled = false;
    }

    public override void Unpause()
    {
        if (Anim != null)
            Anim.enabled = true;
    }
    #endregion delegate

    public override void Run()
    {
        base.Run();
        // Ticks any active colour flash after the base update.
        if (flash != null)
            flash();
    }
    public override void UnitUpdateColor()
    {
        base.UnitUpdateColor();
        if (flash != null)
            flash();
    }
    #region Color處理
    /// <summary>
    /// Holds ColorFlash only while a flash is running. flashRestTime is the time left in seconds.
    /// </summary>
    private Action flash;
    private float flashRestTime;
    public void StartDamageFlash()
    {
        // Removing before adding keeps ColorFlash subscribed only once when hits repeat. Resetting
        // the timer makes the flash last 0.1 s from the latest hit.
        flash -= ColorFlash;
        flash += ColorFlash;
        flashRestTime = 0.1f;
        ChangeColor(Color.red);
    }
    public void StartHealFlash()
    {
        flash -= ColorFlash;
        flash += ColorFlash;
        flashRestTime = 0.1f;
        ChangeColor(Color.green);
    }
    /// <summary>
    /// Counts down by the frame delta, then restores the status colour and unsubscribes. Called
    /// from Show with no flash running, the timer is already at or below 0, so it just applies the
    /// status colour.
    /// </summary>
    public void ColorFlash()
    {
        flashRestTime -= UnityEngine.Time.deltaTime;
        if (flashRestTime < 0)
        {
            ChangeColor(this.Attribute.GetStatusColor());
            flash -= ColorFlash;
        }
    }
    #endregion Color處理

    protected virtual void AnimEventTag(string tag)
    {
        //一般用於攻擊點與結束判別
        if (tag.CompareTo(DefaultSetting.HitPoint_EventTag) == 0)
        {
            //受傷判斷
            hitCount = Math.Max(hitCount, 1);
            // Picks a new target if the current one is missing or dead, then damages every unit
            // that GetTarget returns.
            if (this.TargetUnit == null || this.TargetUnit.IsAlive == false)
                this.DecideTarget();
            var list = this.GetTarget();

            DamageInfo info;

            //計算傷害
            info = new DamageInfo();
            // Attack power is split across the hits declared by the attack. Example: power 10 with
            // hitCount 3 deals floor(3.33) = 3 per hit event. One DamageInfo instance is shared by
            // all targets.
            info.value = Mathf.FloorToInt((float)this.Attribute.AttackPower / (float)hitCount);
            info.Source = this;
            foreach (var unit in list)
            {
                unit.Damaged(info);
            }
        }
        else if (tag.CompareTo(DefaultSetting.End_EventTag) == 0)
        {
            //配合動畫設定防止被結束
            if (Anim != null)
            {
                // The End event acts only in a state carrying the damage tag. A living unit gets a
                // 0.5 s DeadDelay and resumes walking, and a dead unit gets a DeadDelay of 0.
                if (Anim.GetCurrentAnimatorStateInfo(0).tagHash == DefaultSetting.Damaged_AnimatorTag_Hash)
                {
                    if (IsAlive)
                    {
                        DeadDelay = 0.5f;
                        StartWalk();
                    }
                    else
                    {
                        DeadDelay = 0;
                    }
                }
            }
        }
        else if (tag.StartsWith(DefaultSetting.AttackStart_EventTag))
        {
            // A tag such as "AttackStart:3" sets hitCount to 3. A tag without a colon leaves
            // hitCount unchanged.
            string[] format = tag.Split(':');
            if (format.Length > 1)
            {
                try
                {
                    hitCount = Convert.ToInt32(format[1]);
                }
                catch
                {
                    // A non-numeric count falls back to a single hit.
                    hitCount = 1;
                }
            }
        }
    }
    public override void ClearReference()
    {
        base.ClearReference();
    }

    /// <summary>
    /// A Slow effect re-pushes the walking speed parameter. Every status change refreshes the
    /// sprite tint.
    /// </summary>
    public override void StatusChange(bool isAdd, SkillEffectType effType)
    {
        switch (effType)
        {
            case SkillEffectType.Slow:
                SetMoveSpeed();
                break;
        }
        ChangeColor(Attribute.GetStatusColor());
    }
}
