/*
 * Drives one falling bubble: a Rigidbody2D drops it until StopMove makes it kinematic and snaps it
 * to a rest position. Delayed Invoke timers then switch on the wall trigger and the boundary
 * colour detection. Detection events from DetectBoundary set ColorCheckmate and BrokenIndex. A
 * cross match raises ElementCubeBroken, and ScaleAndDestroy shrinks the cube and relinks the cubes
 * above and below it. FixedUpdate watches a resting cube and calls ResumeMove when its support
 * disappears or belongs to another line.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 泡泡控制拉
/// 模擬真正的泡泡，泡泡撞到其他泡泡時都會黏在一起
/// 我們的泡泡有自控制的功能
/// 以下是我們泡泡的功用:
/// * 當泡泡撞到其他泡泡時，兩顆泡泡會黏住
/// * 當泡泡黏住三顆以上的同色泡泡，將會被破壞
/// </summary>
public class ElementCube : MonoBehaviour
{
    private Rigidbody2D _rigidBody2D;               //例子本體
    public DetectBoundary _detectBoundary;          //邊緣偵測
    public WallTrigger _wallTrigger;                //牆面檢查
    /// <summary>
    /// Transform of the cube this one rests on. FixedUpdate makes the cube fall again when this is
    /// null or when that cube has a different LineIndex. ScaleAndDestroy hands it on to the linked
    /// cube above.
    /// </summary>
    public Transform _whoBelowMe;					//在我下面是誰
    public bool IamSTOP { get; private set; }		//此顆球是否停止移動
    /// <summary>
    /// The setter also pushes the value into _wallTrigger.ParentPosition, so the wall trigger
    /// always follows the spot where the cube rests.
    /// </summary>
    public Vector2 StopMovePosition					//停止時的位置
    {
        get { return _stopMovePosition; }
        set {
            _stopMovePosition = value;
            if (_wallTrigger != null)
                _wallTrigger.ParentPosition = _stopMovePosition;
        }
    }
    private Vector2 _stopMovePosition;				//停止時的位置

    public CubeSprite _sprite;

    private CircleCollider2D _circleCollider2D;         //此cube的碰撞器

    public eElementCubeType _cubeType;
    private int _lineIndex;					//在哪一個Line 1or2or3
    /// <summary>
    /// The sprite's value wins: when the sprite reports a different line, the getter first copies
    /// it into the field. The setter writes both.
    /// </summary>
    public int LineIndex
    {
        get
        {
            if(_sprite != null && _sprite.LineIndex != _lineIndex)
            {
                _lineIndex = _sprite.LineIndex;
            }
            return _lineIndex;
        }
        set {
            _lineIndex = value;
            if (_sprite != null)
            {
                _sprite.LineIndex = value;
            }
        }
    }//在哪一個Line 1or2or3
    public int CubeID { get; set; }                         //此cube的ID，也非常重要
    private int _brokenIndex;
    //花落誰家呢?
    public int BrokenIndex                                  
    {
        get
        {
            return _brokenIndex;
        }
        set
        {
            _brokenIndex = value;
            if (_detectBoundary != null)
            {
                _detectBoundary.brokenIndex = _brokenIndex;
            }
        }
    }
    /// <summary>
    /// Set when boundary detection is opened. Cleared by HandleOnCloseTriggerDone, CheckBrokenFail,
    /// ResetCube, or StopMove once the cube is already matched.
    /// </summary>
    public bool DetectedTriggerIsON { get; set; }
    /// <summary>
    /// True once this cube belongs to a detected same-colour match. While it is set, ResumeMove
    /// leaves the physics alone and StopMove schedules no new detection.
    /// </summary>
    public bool ColorCheckmate { get; set; }
    public bool DetectedTriggerCloseDone { get; set; }
    public bool DropAndDetectedTriggerOn { get; set; }       //落地後的邊緣檢查已ON了，不需重複ON
    
    private TweenPosition _tweenPosition;                   //用來動畫的，讓珠子換位置的時候有旋轉功能

    private bool skipNextFixedUpdate;

    /// <summary>
    /// Stops FixedUpdate from resuming the cube and makes FreeCube return false. Set through
    /// LockAll.
    /// </summary>
    public bool CubeLock { get; set; }

    public bool willDestroy { get; set; }           //將要摧毀，這時候再有打中他的，就忽略它吧

    public bool IsFever { get; set; }               //是否在fever狀態中......

	private eElementCubeType _attackType;
	/// <summary>
	/// True from the moment TriggerOutStopMove is scheduled until it runs. While it is true,
	/// FixedUpdate will not restart the wall timer.
	/// </summary>
	private bool _checkingTriggerTime;

    public ElementCube LinkCube                     //取得和這顆球的wallTrigger黏在一起的球
    {
        get { return (_wallTrigger != null)? _wallTrigger._linkCube : null; }
    }

	/// <summary>
	/// Raised by HandleSelfColorCrossDetected, which passes the whole match array with this cube in
	/// slot 0.
	/// </summary>
	public event System.Action<ElementCube[]> ElementCubeBroken;

    #region Unity Methods
    // Use this for initialization
    private void Awake()
    {
        _rigidBody2D = GetComponent<Rigidbody2D>();
        _wallTrigger = GetComponentInChildren<WallTrigger>();
        _tweenPosition = GetComponent<TweenPosition>();

		if(_rigidBody2D != null)
		{
			// The cube starts out falling at normal gravity. ActivateFever and DeactivateFever
			// change this later.
			_rigidBody2D.gravityScale = BattleConst.NormalModeGravity;
		}
		
		if(_detectBoundary != null)
		{
			_detectBoundary.CubeType = _cubeType;
		}
		
		if(_wallTrigger != null)
		{
			_wallTrigger._sprite = _sprite;
			_wallTrigger.ParentPosition = new Vector2(transform.localPosition.x, transform.localPosition.y);
		}
		
		if(_sprite != null)
		{
			_sprite.LineIndex = _lineIndex;
			// Detection starts closed and is only opened by the timed OpenDetectedTrigger or by
			// SetDetectedTriggerON.
			_sprite.CloseTrigger();
		}
		
		_circleCollider2D = GetComponent<CircleCollider2D>();
        // The attack type starts equal to the cube type and only changes with it, in ChangeCube.
        _attackType = _cubeType;
      	// Subscribed here and removed in OnDestroy, so the handlers live exactly as long as this
      	// component.
      	RegistEvent();
        DropAndDetectedTriggerOn = false;
		_checkingTriggerTime = false;
    }
    //Use this for initialization
    private void Start()
    {
        // Done in Start rather than Awake, so a CubeID assigned right after the cube is
        // instantiated is the one used.
        BrokenIndex = CubeID;
    }

    private void RegistEvent()
    {
        if (_detectBoundary != null)
        {
            _detectBoundary.SelfColorDetected += HandleSelfColorDetected;
            _detectBoundary.OnCloseTriggerDone += HandleOnCloseTriggerDone;
            _detectBoundary.SelfColorCrossDetected += HandleSelfColorCrossDetected;
        }

        if (_sprite != null)
        {
            _sprite.GotSwitchAndTween += HandleGotSwitchAndTween;
            _sprite.TweenToTargetPosition += HandleTweenToTargetPosition;
        }
    }

    private void UnRegistEvent()
    {
        if (_detectBoundary != null)
        {
            _detectBoundary.SelfColorDetected -= HandleSelfColorDetected;
            _detectBoundary.OnCloseTriggerDone -= HandleOnCloseTriggerDone;
            _detectBoundary.SelfColorCrossDetected -= HandleSelfColorCrossDetected;
        }

        if (_sprite != null)
        {
            _sprite.GotSwitchAndTween -= HandleGotSwitchAndTween;
            _sprite.TweenToTargetPosition -= HandleTweenToTargetPosition;
        }
    }

    /// <summary>
    /// Puts the cube back into its falling state: active, non-kinematic, children reset, all match
    /// and destroy flags cleared. Initialize calls it.
    /// </summary>
    private void ResetCube()
    {
        this.gameObject.SetActive(true);
        IamSTOP = false;
        _rigidBody2D.isKinematic = false;
        if (_detectBoundary)
        {
            _detectBoundary.Reset();
        }
        if (_wallTrigger)
        {
            _wallTrigger.Reset();
        }
        if(_sprite)
        {
            _sprite.Reset();
        }
        StopMovePosition = Vector3.zero;
        DetectedTriggerIsON = false;
        ColorCheckmate = false;
        DetectedTriggerCloseDone = false;
        skipNextFixedUpdate = false;
        willDestroy = false;
        _attackType = _cubeType;
		_checkingTriggerTime = false;
    }

    private void SmoothStopMove(Vector2 PositioningPos)
    {
        StopMovePosition = PositioningPos;
        IamSTOP = true;
        Invoke("StopMove", 0.01f);
    }

    //讓此顆球停止下來
    public void StopMove(Vector2 PositioningPos)
    {
        IamSTOP = true;

        // A new spot counts only if it is more than 20 units from the old rest position on either
        // axis. Example: old (0,0) and new (0,-25) gives 25 > 20, so the position is taken, the
        // stop animation plays and detection is flagged. New (5,3) is treated as the same spot:
        // StopMovePosition stays (0,0) and AdjustPosition snaps the cube back there.
        if (Mathf.Abs(StopMovePosition.x - PositioningPos.x) > 20f || Mathf.Abs(StopMovePosition.y - PositioningPos.y) > 20f)
        {
            StopMovePosition = PositioningPos;
            PlayStopMoveAnimation();
            DropAndDetectedTriggerOn = true;
        }
        else
        {
            DropAndDetectedTriggerOn = false;
        }

        if (_wallTrigger != null)
        {
            // The wall trigger is moved to the rest spot and reset. TriggerOutStopMove switches it
            // back on after WallOpenTime.
            _wallTrigger.ParentPosition = new Vector2(StopMovePosition.x, StopMovePosition.y);
            _wallTrigger.Reset();
        }

        if (_rigidBody2D != null)
        {
            // With the body kinematic and gravity and velocity at zero, physics no longer moves
            // the cube. AdjustPosition then snaps it to StopMovePosition and clears its rotation.
            _rigidBody2D.inertia = 0f;
            _rigidBody2D.isKinematic = IamSTOP;
            _rigidBody2D.gravityScale = 0f;
            _rigidBody2D.velocity = Vector2.zero;
            AdjustPosition();
        }

		_checkingTriggerTime = true;
        // Cancelling before each Invoke keeps at most one pending timer when StopMove is called
        // repeatedly.
        CancelInvoke("TriggerOutStopMove");
        Invoke("TriggerOutStopMove", BattleConst.WallOpenTime);

        // For an unmatched cube, detection is reopened after DetectedTriggerOpenTime only if it
        // was already on (the boundary is reset first) or if the cube really moved to a new spot.
        // A matched cube just has both detection flags cleared.
        if (!ColorCheckmate)
        {
            if (DetectedTriggerIsON)
            {
                if (_detectBoundary != null)
                {
                    _detectBoundary.Reset();
                }

                CancelInvoke("OpenDetectedTrigger");
                Invoke("OpenDetectedTrigger", BattleConst.DetectedTriggerOpenTime);
            }
            else if (DropAndDetectedTriggerOn)
            {
                CancelInvoke("OpenDetectedTrigger");
                Invoke("OpenDetectedTrigger", BattleConst.DetectedTriggerOpenTime);
            }
            DropAndDetectedTriggerOn = false;
        }
        else
        {
            DetectedTriggerIsON = false;
            DropAndDetectedTriggerOn = false;
        }
    }

    public void LateResumeMove()
    {
        // Each call restarts the delay, so only the last request within
        // CheckUpperCubeResumeMoveTime actually resumes the cube.
        CancelInvoke("ResumeMove");
        Invoke("ResumeMove", BattleConst.CheckUpperCubeResumeMoveTime);
	}

    //恢復落下
    public void ResumeMove()
    {
        // Only a resting, unmatched cube goes back to falling. Its gravity is set 0.5 below the
        // current mode's value, and LockAll(false) unlocks it and resets BrokenIndex to CubeID.
        if(IamSTOP && !ColorCheckmate)
        {
            IamSTOP = false;
            LockAll(false);
			if (_rigidBody2D != null)
			{
				_rigidBody2D.velocity = Vector2.zero;
				_rigidBody2D.isKinematic = IamSTOP;
				if(IsFever)
				{
					_rigidBody2D.gravityScale = BattleConst.FeverModeGravity - 0.5f;
				}
				else
				{
					_rigidBody2D.gravityScale = BattleConst.NormalModeGravity - 0.5f;
				}
				_rigidBody2D.inertia = 0f;
			}
			if(_wallTrigger)
			{
				// The linked cube above is told that it rests on this cube before the wall trigger
				// lets it resume as well.
				if(_wallTrigger._linkCube != null)
				{
					_wallTrigger._linkCube._whoBelowMe = transform;
				}
				_wallTrigger.LinkCubeResumeMove();
			}
        }
		// The boundary and sprite are reset even when the cube did not resume.
		if (_detectBoundary)
		{
			_detectBoundary.Reset();
		}
		if(_sprite != null)
		{
			_sprite.Reset();
		}
    }

    //WallTrigger時間到後會玩這個
    private void TriggerOutStopMove()
    {
        // Ends the wall check window started by StopMove, DoneSwitch or FixedUpdate.
        if (_wallTrigger)
        {
            _wallTrigger.WallOn();
        }
		_checkingTriggerTime = false;
    }

    //打開邊緣偵測
    private void OpenDetectedTrigger()
    {
        // A cube that is being destroyed never reopens detection.
        if(willDestroy)
        {
            return;
        }
        DropAndDetectedTriggerOn = false;
        if (_detectBoundary != null)
        {
            DetectedTriggerIsON = true;
            _detectBoundary.OpenTrigger();
        }
    }

    //調整位置
    private void AdjustPosition()
    {
        transform.localPosition = new Vector3(StopMovePosition.x, StopMovePosition.y, transform.localPosition.z);
        transform.rotation = Quaternion.identity;
    }
    #endregion

    #region Public Methods
    public void Initialize()
    {
        ResetCube();
    }

    private void HandleTweenToTargetPosition(Vector3 toPosition)
    {
        if (_tweenPosition != null)
        {
            // Folds the sprite's local offset into the cube's position so the tween starts where
            // the sprite is actually drawn. Example: rest (100,200) and sprite offset (10,-5) put
            // the cube at (110,195) with the sprite at zero. The tween is then restarted from
            // there.
            Vector3 myLocalPos = _sprite.transform.localPosition;
            Vector3 newLocalPos = new Vector3(StopMovePosition.x + myLocalPos.x, StopMovePosition.y + myLocalPos.y, transform.localPosition.z);
            transform.localPosition = newLocalPos;
            _sprite.transform.localPosition = Vector3.zero;

            _tweenPosition.from = newLocalPos;
            _tweenPosition.to = toPosition;

            if(IsFever)
			{
				_tweenPosition.duration = BattleConst.FeverModeCubeSwitchTime;
			}
			else
			{
				_tweenPosition.duration = BattleConst.NormalModeCubeSwitchTime;
			}
            _tweenPosition.ResetToBeginning();
            _tweenPosition.PlayForward();
        }
    }

    private void HandleGotSwitchAndTween(Vector3 toPosition)
    {
        if (_tweenPosition != null)
        {
            _tweenPosition.from = new Vector3(StopMovePosition.x, StopMovePosition.y, transform.localPosition.z);
            _tweenPosition.to = toPosition;
            if(IsFever)
			{
				_tweenPosition.duration = BattleConst.FeverModeCubeSwitchTime;
			}
			else
			{
				_tweenPosition.duration = BattleConst.NormalModeCubeSwitchTime;
			}
            _tweenPosition.PlayForward();
        }
    }

    private void OnDestroy()
    {
        UnRegistEvent();
    }

    /// <summary>
    /// Runs when a switch tween ends. The tween target becomes the new rest position, the tween is
    /// rearmed from there, and both the wall timer and the detection timer restart so the cube is
    /// checked again at its new spot.
    /// </summary>
    public void DoneSwitch()
    {
		transform.localPosition = _tweenPosition.to;
        StopMovePosition = transform.localPosition;
        if (_sprite != null)
        {
            _sprite.Reset();
        }
        if (_tweenPosition != null)
        {
            _tweenPosition.from = transform.localPosition;
            _tweenPosition.ResetToBeginning();
        }
        if (_wallTrigger != null)
        {
            _wallTrigger.Reset();
        }
		_checkingTriggerTime = true;
        CancelInvoke("TriggerOutStopMove");
        Invoke("TriggerOutStopMove", BattleConst.WallOpenTime);

		AudioController.Play(BattleConst.FruitMoveSoundName);
		
        CancelInvoke("OpenDetectedTrigger");
        Invoke("OpenDetectedTrigger", BattleConst.DetectedTriggerOpenTime);
    }

    /// <summary>
    /// Forwarded to the sprite. A click is passed on as a press-down.
    /// </summary>
    private void OnClick()
    {
        if (_sprite != null)
        {
            _sprite.OnSpritePress(true);
        }
    }

    private void OnPress(bool isDown)
    {
        if (_sprite != null)
        {
            _sprite.OnSpritePress(isDown);
        }
    }

    /// <summary>
    /// Called from outside to put this cube into a match with the given index. Unlike StopMove, it
    /// opens detection at once instead of after a delay.
    /// </summary>
    public void SetDetectedTriggerON(int brokenIndex)
    {
        DetectedTriggerIsON = true;
        ColorCheckmate = true;
        BrokenIndex = brokenIndex;
        if (_detectBoundary != null)
        {
            _detectBoundary.OpenTrigger();
        }
    }
    #endregion

    #region Event Handles
    private void HandleSelfColorDetected(int brokenIndex)
    {
        ColorCheckmate = true;
        BrokenIndex = brokenIndex;
    }

    //fixed update
    private void FixedUpdate()
    {
        // Runs only for a resting cube that is not being destroyed. It falls when nothing is below
        // it or when the cube below is in another line. Otherwise, outside a wall check window and
        // while the wall is off, it may restart the wall timer.
        if(IamSTOP && (!willDestroy))
        {
            if (_whoBelowMe == null)
            {
                ResumeMove();
            }
            else if (!CubeLock && _sprite != null && !_sprite.Switching)
            {
                ElementCube whoBelowMe = _whoBelowMe.GetComponent<ElementCube>();
                if (whoBelowMe != null && whoBelowMe.LineIndex != LineIndex)
                {
                    ResumeMove();
                }
                else if (_wallTrigger != null && !_checkingTriggerTime && !_wallTrigger.WallON)
                {
                    //可自己恢復移動的條件
                    //1. 自己指定LineIndex和下方的LineIndex相同
                    //2. 最下面連接在一起的cube的LineIndex的下方或WallTrigger下方走不到底，必需符合這個情形
					if(_wallTrigger._linkCube == null ||
						(_wallTrigger._linkCube != null &&
						 ( 	!_wallTrigger._linkCube.IamSTOP  || _wallTrigger._linkCube._whoBelowMe != transform )
						))
					{
						// Reached when there is no linked cube, or the linked cube is moving, or
						// it rests on something other than this cube. Only then is the wall
						// trigger reset and its timer restarted.
						if (_wallTrigger != null)
						{
							_wallTrigger.Reset();
						}
						_checkingTriggerTime = true;
						CancelInvoke("TriggerOutStopMove");
						Invoke("TriggerOutStopMove", BattleConst.WallOpenTime);
					}
                }
            }
        }
    }

    /// <summary>
    /// 如果同色為3個以上，其中一個Detect說自己已經觸發偵測事件
    /// </summary>
    private void HandleOnCloseTriggerDone()
    {
        DetectedTriggerIsON = false;
    }


    /// <summary>
    /// 碰到同一種cube
    /// </summary>
    /// <param name="crossMatch">crossMatch一定是5顆</param>
    private void HandleSelfColorCrossDetected(ElementCube[] crossMatch)
    {
        ColorCheckmate = true;
        // Slot 0 is always overwritten with this cube. Every other non-null slot takes this cube's
        // BrokenIndex, and null slots are skipped. The event is then raised on slot 0, which is
        // this cube.
        crossMatch[0] = this;
        for(int i = 1; i < crossMatch.Length; i++)
        {
            if(crossMatch[i] != null)
            {
                crossMatch[i].BrokenIndex = _brokenIndex;
            }
        }
        if (crossMatch[0].ElementCubeBroken != null)
        {
            crossMatch[0].ElementCubeBroken(crossMatch);
        }
    }
    #endregion
    #region Private Methods

    //玩stop的動畫
    private void PlayStopMoveAnimation()
    {
        if (_sprite != null)
        {
            _sprite.PlaySwitchScale();
        }
    }

    //檢查Broken是夠有成功
    public void CheckBrokenFail()
    {
        // Undoes the match state. Because ColorCheckmate is now false, the ResumeMove call lets a
        // resting cube fall again.
        ColorCheckmate = false;
        BrokenIndex = CubeID;
        DetectedTriggerIsON = false;
        willDestroy = false;
        ResumeMove();
    }

    public void WallOn()
    {
        if (_wallTrigger != null)
        {
            _wallTrigger.WallOn();
        }
    }

    //當三顆同色後，此cube縮小並消失
    public void ScaleAndDestroy()
    {
        // willDestroy makes FixedUpdate and OpenDetectedTrigger ignore this cube from now on.
        willDestroy = true;
        if (_detectBoundary != null)
        {
            Destroy(_detectBoundary.gameObject);
        }
        if (_wallTrigger != null)
        {
            // If a cube above is linked, it is woken when it is resting and not being destroyed.
            // When there is also a cube below, the two are spliced together: the lower cube's wall
            // trigger links to the upper cube, and the upper cube's _whoBelowMe becomes the lower
            // cube, keeping the stack chained across the gap.
            if(_wallTrigger._linkCube != null)
            {
                if (_wallTrigger._linkCube.IamSTOP && !_wallTrigger._linkCube.willDestroy)
                {
                    _wallTrigger._linkCube.ResumeMove();
                }

                if(_whoBelowMe != null)
                {
                    WallTrigger belowWallTrigger = HelpTools.GetComponentInChildren<WallTrigger>(_whoBelowMe, true);
                    if(belowWallTrigger != null)
                    {
                        belowWallTrigger._linkCube = _wallTrigger._linkCube;
                    }
                    _wallTrigger._linkCube._whoBelowMe = _whoBelowMe;
                }
            }
            Destroy(_wallTrigger.gameObject);
        }

        if (_sprite != null)
        {
            _sprite.PlayDisapearScale();
        }
        if(_circleCollider2D != null)
        {
            // The collider is disabled so nothing hits the cube while it shrinks. The object is
            // removed after CubeScaleAndDisappearTime.
            _circleCollider2D.enabled = false;
        }
        Destroy(this.gameObject, BattleConst.CubeScaleAndDisappearTime);

    }

    public void LockAll(bool bLock)
    {
        CubeLock = bLock;
        if(_sprite != null)
        {
            _sprite.LockDone = bLock;
        }
        // Unlocking also resets BrokenIndex to CubeID, so a released cube belongs to no match.
        if(!bLock)
        {
            BrokenIndex = CubeID;
        }
    }

    public void Pause()
    {
        // Disabling the component stops FixedUpdate, and sleeping the body halts its simulation
        // until Unpause.
        this.enabled = false;
        if(_rigidBody2D != null)
        {
            _rigidBody2D.Sleep();
        }
    }

    public void Unpause()
    {
        this.enabled = true;
        if(_rigidBody2D != null)
        {
            _rigidBody2D.WakeUp();
        }
    }

	public eElementCubeType AttackType()
	{
		return _attackType;
	}

	public void ActivateFever()
	{
		IsFever = true;
		
		if(_rigidBody2D != null)
		{
			// A resting cube keeps zero gravity, so the fever value only takes effect when
			// ResumeMove next sets gravity.
			if(!IamSTOP)
			{
				_rigidBody2D.gravityScale = BattleConst.FeverModeGravity;
			}
			else
			{
				_rigidBody2D.gravityScale = 0f;
			}
		}
		
		if(_sprite != null)
		{
			_sprite.DurationTime = BattleConst.FeverModeCubeScaleDestroyTime;
			_sprite.FreezeTime = BattleConst.FeverFreezeTime;
		}
	}
	
	public void DeactivateFever()
	{
		IsFever = false;
		
		if(_rigidBody2D != null)
		{
			if(!IamSTOP)
			{
				_rigidBody2D.gravityScale = BattleConst.NormalModeGravity;
			}
			else
			{
				_rigidBody2D.gravityScale = 0f;
			}
		}
		
		if(_sprite != null)
		{
			_sprite.DurationTime = BattleConst.NormalModeCubeScaleDestroyTime;
			_sprite.FreezeTime = BattleConst.NormalFreezeTime;
		}
	}

	public void ChangeCubeType(eElementCubeType newCubeType, string newCubeName)
	{
		StopCoroutine("ChangeCube");
		StartCoroutine(ChangeCube(newCubeType, newCubeName));
	}

	/// <summary>
	/// After ChangeCubePauseTime minus 0.2 seconds, the cube plays the scale effect and takes the
	/// new type, attack type and sprite. Detection is then rescheduled so the new colour is
	/// checked.
	/// </summary>
	IEnumerator ChangeCube(eElementCubeType newCubeType, string newCubeName)
	{
		yield return new WaitForSeconds(BattleConst.ChangeCubePauseTime - 0.2f);
		if(_sprite != null)
		{
			_sprite.PlaySwitchScale();
		}
		_cubeType = newCubeType;
		_attackType = newCubeType;
		if(_sprite != null)
		{
			_sprite.SetNewSprite(newCubeName);
		}
		if(_detectBoundary != null)
		{
			_detectBoundary.CubeType = newCubeType;
			CancelInvoke("OpenDetectedTrigger");
			Invoke("OpenDetectedTrigger", BattleConst.DetectedTriggerOpenTime);
		}
	}

	public bool FreeCube()
	{
		// A cube counts as free only when it is resting, not being destroyed, has no detection
		// running, is not locked, and has a sprite that is neither switching nor movable.
		if(IamSTOP && !willDestroy && !DetectedTriggerIsON && !CubeLock && _sprite != null && !_sprite.Switching && !_sprite.bCanMoveSprite )
		{
			return true;
		}
		return false;
	}

    #endregion
}
