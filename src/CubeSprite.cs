/*
 * Lets the player drag a grid piece's sprite along one axis, within half a cell of its parent, and
 * swaps it with a neighbouring piece when its circle trigger touches one. A press opens the
 * collider and starts the drag. Each Update then moves the sprite by the mouse delta. A release
 * sets _dragEnd, so the drag ends with Reset one frame later. OnTriggerEnter2D checks that the
 * touched piece is an adjacent, stopped piece, calls SwitchWith on its sprite, raises
 * TweenToTargetPosition, and swaps LineIndex and wall link data between the two. Reset puts the
 * sprite back at its parent's centre and blocks input for FreezeTime through Invoke.
 */
using System;
using UnityEngine;

public class CubeSprite : MonoBehaviour {

	/// <summary>
	/// Raised by SwitchWith on the passive side of a swap, carrying the position its parent should
	/// move to.
	/// </summary>
	public event Action<Vector3> GotSwitchAndTween;
	/// <summary>
	/// Raised on the sprite that started the swap, carrying the other piece's parent local
	/// position.
	/// </summary>
	public event Action<Vector3> TweenToTargetPosition;

	private UISprite _sprite;
	private Vector3 pressPosition;
	private CircleCollider2D _collider2D;
	/// <summary>
	/// When both swapping sprites have one, their WallON flags and link cubes are exchanged during
	/// the swap.
	/// </summary>
	public WallTrigger _wallTrigger;

	public bool bCanMoveSprite {
		get;
		set;
	}
	public bool Switching {
		get;
		set;
	}
	public int LineIndex {
		get;
		set;
	}
	public bool LockDone {
		get;
		set;
	}
	/// <summary>
	/// Set by Reset and cleared by ResetFreeze after FreezeTime; while true, presses and trigger
	/// contacts are ignored.
	/// </summary>
	public bool Freeze {
		get;
		private set;
	}
	
	public float DurationTime
	{
		get;
		set;
	}
	public float FreezeTime
	{
		get;
		set;
	}

	/// <summary>
	/// Lets a contact swap even when bCanMoveSprite is false; on the touched sprite it also skips
	/// the refusal to swap with a piece that is being dragged.
	/// </summary>
	public bool forceMove {
		get;
		set;
	}

	private bool _dragStart;
	private bool _dragEnd;
	private Vector2 _pressStartSpritePosition = Vector2.zero;
	private Vector2 _dragStartPosition = Vector2.zero;
	private Vector2 _dragDeltaPosition = Vector2.zero;
	/// <summary>
	/// Set in the Update that applies the released drag, so the next Update calls Reset instead of
	/// moving.
	/// </summary>
	private bool _willReset;

	void Awake()
	{
		_sprite = gameObject.GetComponent<UISprite> ();
		_collider2D = gameObject.GetComponent<CircleCollider2D> ();
		DurationTime = BattleConst.NormalModeCubeScaleDestroyTime;
		FreezeTime = BattleConst.NormalFreezeTime;
		// The collider starts disabled, so no swap can happen until a press opens it.
		CloseTrigger ();
	}

	public void SwitchWith(Vector3 goToThisPosition)
	{
		// Switching stops Update from dragging this sprite and makes it ignore its own trigger
		// contacts until Reset.
		this.Switching = true;
		if (this.GotSwitchAndTween != null) {
			this.GotSwitchAndTween(goToThisPosition);
		}
		PlaySwitchScale ();
	}

	//被点击
	public void OnSpritePress(bool isDown)
	{
		if (this.LockDone || Freeze) {
			return;
		}
		if (isDown) {
			_dragStart = true;
			_dragEnd = false;
			_willReset = false;
			_dragStartPosition = Input.mousePosition;
			bCanMoveSprite = true;
			OpenTrigger();
		} else {
			//判断是否为选中之后移动的点击抬起
			if(!Switching)
			{
				_dragEnd = true;
				_willReset = false;
				return;
			}
		}
	}

	void Update()
	{

		if (this.bCanMoveSprite && !this.Switching && !this.LockDone) {
			if(this._willReset)
			{
				this._willReset = false;
				this._dragEnd = false;
				Reset();
			}
			else
			{
				// Delta since the previous frame, keeping only the larger axis: a move of (12, 5)
				// becomes (12, 0).
				this._dragDeltaPosition = new Vector2(Input.mousePosition.x - _dragStartPosition.x, Input.mousePosition.y - _dragStartPosition.y);
				float x = Mathf.Abs(this._dragDeltaPosition.x);
				float y = Mathf.Abs(this._dragDeltaPosition.y);
				if(x > y)
				{
					this._dragDeltaPosition.y = 0;
				}
				else
				{
					this._dragDeltaPosition.x = 0;
				}
				float valueX = this._sprite.transform.localPosition.x + this._dragDeltaPosition.x;
				// Clamped to half a cell on each axis: with a width of 100 the sprite stays within
				// -50..50.
				float maxPosition = BattleConst.ElementActualCubeWidth/2;
				if(valueX > maxPosition)
				{
					valueX = maxPosition;
				}
				if(valueX < -maxPosition)
				{
					valueX = -maxPosition;
				}
				
				float valueY = this._sprite.transform.localPosition.y + this._dragDeltaPosition.y;
				if(valueY > maxPosition)
				{
					valueY = maxPosition;
				}
				if(valueY < -maxPosition)
				{
					valueY = -maxPosition;
				}
				this._sprite.transform.localPosition = new Vector3(valueX,valueY,this.transform.localPosition.z);
				
				// Rebased every frame, so the next delta is only the new movement.
				this._dragStartPosition = Input.mousePosition;
				if(_dragEnd)
				{
					this._dragStart = false;
					_willReset = true;
				}
			}
		}
	}


	public void OnTriggerEnter2D(Collider2D other)
	{
		if (this.LockDone || Freeze) {
			return;
		}
		//如果是强制移动直接交换
		if((!forceMove && !this.bCanMoveSprite) || this.Switching)
		{
			return;
		}
		if (other.gameObject.CompareTag ("ElementCube")) {
			CubeSprite cubeSprite = HelpTools.GetComponentInChildren<CubeSprite> (other, true);
			ElementCube elementCude = other.GetComponent<ElementCube>();

			// Contact with this sprite's own parent piece is ignored.
			if(this.transform.parent != null)
			{
				if(this.transform.parent == other.gameObject.transform)
				{
					return;
				}
			}
			//差值大于的话直接reset
			float distanceX = Mathf.Abs (this.transform.parent.localPosition.x - other.transform.localPosition.x);
			float distanceY = Mathf.Abs (this.transform.parent.localPosition.y - other.transform.localPosition.y);
			if (distanceX >= BattleConst.ElementCubeWidth || distanceY >= BattleConst.ElementCubeWidth
			    || (distanceX > 30f && distanceY >= 30f)) {
				OnSpritePress(false);
				Reset();
				return;
			}

			//Sleep无法交换
			if(elementCude !=null && elementCude.IamSTOP && !elementCude.willDestroy)
			{
			if(cubeSprite != null && !cubeSprite.forceMove)
			{
					if (cubeSprite.bCanMoveSprite && !cubeSprite.LockDone && !cubeSprite.Switching && !cubeSprite.Freeze) {
						Reset ();
						return;
				}
			}

				// 不是同一个单位。不是父物体。
					// 交换位置  交换锁 
					Transform parentTrans = this.transform.parent;
					Transform otherParentTrans = (cubeSprite.transform.parent);
					Vector3 otherParentLocalPosition = otherParentTrans.localPosition;

				// Closed before notifying, so contacts made while the swap is under way don't
				// start a second swap.
				CloseTrigger();

				// Each side is told to move to the other's parent position.
				if(parentTrans != null)
				{
					cubeSprite.SwitchWith (parentTrans.localPosition);
				}
				
				if(TweenToTargetPosition != null)
				{
					TweenToTargetPosition(otherParentLocalPosition);
				}

				int tmpIndex = this.LineIndex;
				this.LineIndex = cubeSprite.LineIndex;
				cubeSprite.LineIndex = tmpIndex;

				// Exchanges WallON and _whoBelowMe, then relinks. When one cube links to the
				// other, the link is reversed rather than copied, so no cube ends up linked to
				// itself.
				if(this._wallTrigger != null)
				{
					bool onoff = this._wallTrigger.WallON;
					ElementCube link = this._wallTrigger._linkCube;
					if(cubeSprite._wallTrigger != null)
					{
					this._wallTrigger.WallON = cubeSprite._wallTrigger.WallON;
					cubeSprite._wallTrigger.WallON = onoff;
					
						ElementCube currentCube = this.transform.parent.GetComponent<ElementCube>();
					Transform tmp = currentCube._whoBelowMe;
					currentCube._whoBelowMe = elementCude._whoBelowMe;
					elementCude._whoBelowMe = tmp;
					
					if(cubeSprite._wallTrigger._linkCube == currentCube)
					{
						this._wallTrigger._linkCube = elementCude;
						elementCude._whoBelowMe = currentCube.transform;
						cubeSprite._wallTrigger._linkCube =link;
					}
					else if(link == elementCude)
					{
						this._wallTrigger._linkCube =cubeSprite._wallTrigger._linkCube;
						cubeSprite._wallTrigger._linkCube = currentCube;
						currentCube._whoBelowMe = elementCude.transform;
					}
					else
					{
						this._wallTrigger._linkCube = cubeSprite._wallTrigger._linkCube;
						if(this._wallTrigger._linkCube != null)
						{
								this._wallTrigger._linkCube._whoBelowMe = currentCube.transform;
						}
						cubeSprite._wallTrigger._linkCube = link;
						if(cubeSprite._wallTrigger._linkCube != null)
						{
							cubeSprite._wallTrigger._linkCube._whoBelowMe = elementCude.transform;
						}
					}
					
					// Points the wall trigger of whatever sits below each cube back at that cube.
					if(currentCube._whoBelowMe != null)
						{
							WallTrigger _whoBelowMeWallTrigger = HelpTools.GetComponentInChildren<WallTrigger>(currentCube._whoBelowMe, true);
						if(_whoBelowMeWallTrigger != null)
						{
							_whoBelowMeWallTrigger._linkCube = currentCube;
						}
					}
					
					if(elementCude._whoBelowMe != null)
					{
								WallTrigger _whoBelowMeWallTrigger = HelpTools.GetComponentInChildren<WallTrigger>(elementCude._whoBelowMe, true);
								if(_whoBelowMeWallTrigger != null)
								{
									_whoBelowMeWallTrigger._linkCube = elementCude;
								}
					}
					}
				}


				// Clears drag state so Update no longer moves this sprite until Reset.
				Switching = true;
				//重置
				bCanMoveSprite = false;
				_dragStart = false;
				_dragEnd = false;
				_willReset = false;
				_dragStartPosition = Vector2.zero;
				_dragDeltaPosition = Vector2.zero;
				_pressStartSpritePosition = Vector2.zero;
				//播放缩放动画
				PlaySwitchScale ();
			}
			}
	}

	/// <summary>
	/// Pops from CubeTweenScaleSize back to normal size; skipped once LockDone is set.
	/// </summary>
	public void PlaySwitchScale()
	{
		if (this.LockDone) {
			return;
		}
		TweenScale tweenScale = gameObject.GetComponent<TweenScale> ();
		tweenScale.from = new Vector3 (BattleConst.CubeTweenScaleSize, BattleConst.CubeTweenScaleSize, BattleConst.CubeTweenScaleSize);
		tweenScale.to = Vector3.one;
		tweenScale.ResetToBeginning ();
		tweenScale.PlayForward ();
	}

	/// <summary>
	/// Clears LockDone too, so a locked sprite becomes usable again. CancelInvoke first means a
	/// repeated Reset restarts the freeze timer, so an earlier timer can't end the freeze early.
	/// </summary>
	public void Reset()
	{
		this.transform.localPosition = Vector3.zero;
		this.bCanMoveSprite = false;
		this.Switching = false;
		this.LockDone = false;

		this._willReset = false;

		CloseTrigger ();

		Freeze = true;
		
		CancelInvoke("ResetFreeze");
		
		Invoke("ResetFreeze", this.FreezeTime);
	}

	private void ResetFreeze()
	{
		Freeze = false;
	}

	/// <summary>
	/// Setting LockDone blocks input and PlaySwitchScale while the sprite shrinks over
	/// DurationTime.
	/// </summary>
	public void PlayDisapearScale()
	{
		this.LockDone = true;
		TweenScale tweenScale = gameObject.GetComponent<TweenScale> ();
		tweenScale.from = new Vector3 (1.1f, 1.1f, 1.1f);
		tweenScale.to = new Vector3 (0.6f, 0.6f, 0.6f);
		tweenScale.duration = DurationTime;

		tweenScale.ResetToBeginning ();
		tweenScale.PlayForward ();
	}

	public void OpenTrigger()
	{
		if (_collider2D != null) {
			_collider2D.enabled = true;
		}
	}

	public void CloseTrigger()
	{
		if (_collider2D != null) {
			_collider2D.enabled = false;
		}
	}

	/// <summary>
	/// Does nothing when the object has no UISprite.
	/// </summary>
	public void SetNewSprite(string newSpriteName)
	{
		if (this._sprite != null) {
			this._sprite.spriteName = newSpriteName;
		}
	}
}
