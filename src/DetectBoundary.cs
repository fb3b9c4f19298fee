/*
 * While a set of trigger colliders is open for a short time, collects stopped cubes of this
 * CubeType up to two cells from the parent cube along each axis, then checks whether they form a
 * line through it. OpenTrigger activates the object and colliders and schedules CloseTrigger. Each
 * contact in between reaches OnTriggerEnter2D, which files the cube into a slot of crossMatch and
 * locks it. When CloseTrigger runs after an open, it sets _calculate and deactivates the object.
 * OnDisable then runs CrossMatchCalculate and, on a match, raises SelfColorCrossDetected with the
 * array. OnCloseTriggerDone is raised on every disable.
 */
using System;
using UnityEngine;

public class DetectBoundary : MonoBehaviour {

	public eElementCubeType CubeType;

	public event Action<int> SelfColorDetected;
	/// <summary>
	/// The array passed out is the live crossMatch field, which Reset later clears.
	/// </summary>
	public event Action<ElementCube[]> SelfColorCrossDetected;
	public event Action OnCloseTriggerDone;
	public int brokenIndex{
		get;
		set;
	}

	private bool closeBySomeTime;
	private BoxCollider2D[] _colliders;
	private bool _calculate;
	/// <summary>
	/// Slot 0 is the parent cube. Slots 1 and 5 are one and two cells at negative x, 3 and 7 at
	/// positive x, 2 and 6 at positive y, 4 and 8 at negative y.
	/// </summary>
	private ElementCube[] crossMatch = new ElementCube[9];

	void Awake () {
		_colliders = this.GetComponentsInChildren<BoxCollider2D> ();
	}

	public void Reset()
	{
		closeBySomeTime = false;
		_calculate = false;
		// Unlocks every collected cube before clearing its slot.
		for(int i = 0; i <crossMatch.Length; i++)
		{
			if(crossMatch[i] != null)
			{
				crossMatch[i].LockAll(false);
			}
			crossMatch[i] = null;
		}
		this.CancelInvoke ("CloseTrigger");
		CloseTrigger ();
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag ("ElementCube")) {
			ElementCube elementCude = other.gameObject.GetComponent<ElementCube>();
			if(elementCude != null && elementCude.IamSTOP)
			{	
				if(!elementCude.DetectedTriggerIsON || !elementCude.ColorCheckmate)
				{
					if (elementCude._cubeType == this.CubeType) {
						//加入broken 十字循环
						if(elementCude.BrokenIndex != elementCude.CubeID)
						{
							//若十字块已经被加入broken;则将父物体块加入
							ElementCube parentCude = this.transform.parent.GetComponent<ElementCube>();
							parentCude.BrokenIndex = elementCude.BrokenIndex;
						}
						else
						{
							elementCude.BrokenIndex = this.brokenIndex;
						}

						Vector3 v3 = this.transform.parent.localPosition;
						float distanceX = elementCude.transform.localPosition.x - v3.x;
						float distanceY = elementCude.transform.localPosition.y - v3.y;
						
						//如果是非x、y重合检测
						if(distanceX >= 10f)
						{
							if(distanceX <= BattleConst.ElementCubeWidth)
							{
								crossMatch[3] = elementCude;
								elementCude.LockAll(true);
							}
							else if(distanceX <= 2f * BattleConst.ElementCubeWidth)
							{
								crossMatch[7] = elementCude;
								elementCude.LockAll(true);
							}
						}
						else if(distanceX <= -10f)
						{
							if(distanceX >= -BattleConst.ElementCubeWidth)
							{
								crossMatch[1] = elementCude;
								elementCude.LockAll(true);
							}
							else if(distanceX >= -2f * BattleConst.ElementCubeWidth)
							{
								crossMatch[5] = elementCude;
								elementCude.LockAll(true);
							}
						}
						else if(distanceY >= 10f)
						{
							if(distanceY <= BattleConst.ElementCubeWidth)
							{
								crossMatch[2] = elementCude;
								elementCude.LockAll(true);
							}
							else if(distanceY <= 2f * BattleConst.ElementCubeWidth)
							{
								crossMatch[6] = elementCude;
								elementCude.LockAll(true);
							}
						}
						else if(distanceY <= -10f)
						{
							if( distanceY >= -BattleConst.ElementCubeWidth)
							{
								crossMatch[4] = elementCude;
								elementCude.LockAll(true);
							}
							else if( distanceY >= -2f * BattleConst.ElementCubeWidth)
							{
								crossMatch[8] = elementCude;
								elementCude.LockAll(true);
							}
						}
					}
				}
			}
		}
	}

	void OnDisable()
	{
		if (_calculate) {
			if(CrossMatchCalculate())
			{
				if(this.SelfColorCrossDetected != null)
				{
					this.SelfColorCrossDetected(crossMatch);
				}
			}
			this._calculate = false;
		}

		if(this.OnCloseTriggerDone != null)
		{
			this.OnCloseTriggerDone();
		}
	}

	private bool CrossMatchCalculate()
	{
		bool isBorder = false;
		int i = 0;
		ElementCube parentElementCube = this.transform.parent.GetComponent<ElementCube> ();
		if (parentElementCube != null) {
			// The parent cube sits in slot 0 only for the calculation, not while collecting.
			crossMatch[0] = parentElementCube;
		}
		// Cubes about to be destroyed don't count toward a line.
		for(i = 0; i < crossMatch.Length; i++)
		{
			if(crossMatch[i] != null && crossMatch[i].willDestroy)
			{
				crossMatch[i] = null;
			}
		}
		// Per direction: the two-cell cube counts only if the one-cell cube is present. A one-cell
		// cube counts only if the opposite one-cell cube or its own two-cell cube is present. E.g.
		// cubes in 1 and 3 make a line of three through the parent, while 1 alone is dropped.
		if (crossMatch [1] == null) {
			if(crossMatch [5] != null)
			{
				crossMatch [5].LockAll (false);
			}
			crossMatch [5] = null;
		} else {
			if (crossMatch [3] == null) {
				if(crossMatch [5] == null)
				{
					if(crossMatch [1] != null)
					{
						crossMatch [1].LockAll (false);
					}
					crossMatch [1] = null;
				}
				else
				{
					isBorder = true;
				}
			} else {
				isBorder = true;
			}
		}
		
		if (crossMatch [2] == null) {
			if(crossMatch [6] != null)
			{
				crossMatch [6].LockAll (false);
			}
			crossMatch [6] = null;
		} else {
			if (crossMatch [4] == null) {
				if(crossMatch [6] == null)
				{
					if(crossMatch [2] != null)
					{
						crossMatch [2].LockAll (false);
					}
					crossMatch [2] = null;
				}
				else
				{
					isBorder = true;
				}
			} else {
				isBorder = true;
			}
		}
		
		if (crossMatch [3] == null) {
			if(crossMatch [7] != null)
			{
				crossMatch [7].LockAll (false);
			}
			crossMatch [7] = null;
		} else {
			if (crossMatch [1] == null) {
				if(crossMatch [7] == null)
				{
					if(crossMatch [3] != null)
					{
						crossMatch [3].LockAll (false);
					}
					crossMatch [3] = null;
				}
				else
				{
					isBorder = true;
				}
			} else {
				isBorder = true;
			}
		}
		
		if (crossMatch [4] == null) {
			if(crossMatch [8] != null)
			{
				crossMatch [8].LockAll (false);
			}
			crossMatch [8] = null;
		} else {
			if (crossMatch [2] == null) {
				if(crossMatch [8] == null)
				{
					if(crossMatch [4] != null)
					{
						crossMatch [4].LockAll (false);
					}
					crossMatch [4] = null;
				}
				else
				{
					isBorder = true;
				}
			} else {
				isBorder = true;
			}
		}
		
		// With no line, all collected cubes are unlocked, but the slots keep their entries.
		if (!isBorder) {
			for(i = 0; i < crossMatch.Length; i++)
			{
				if(crossMatch[i] != null)
				{
					crossMatch[i].LockAll(false);
				}
			}
		}

		return isBorder;
	}

	public void OpenTrigger()
	{
		this.closeBySomeTime = true;
		this.TriggerOn ();
		// Cancelled first, so reopening restarts the close timer.
		this.CancelInvoke ("CloseTrigger");
		this.Invoke ("CloseTrigger", BattleConst.DetectedTriggerCloseTime);
	}
	public void CloseTrigger()
	{
		for (int i = 0; i < _colliders.Length; i++) {
			_colliders[i].enabled = false;
			_colliders[i].isTrigger = false;
		}
		// Only a close that follows OpenTrigger sets _calculate; Reset clears closeBySomeTime
		// first, so its close skips the calculation.
		if (closeBySomeTime) {
			this.closeBySomeTime = false;
						this._calculate = true;
				}
		// Deactivating the object triggers OnDisable, where the calculation and the done event
		// run.
		this.gameObject.SetActive (false);
	}

	private void TriggerOn()
	{

		this.gameObject.SetActive (true);
		for (int i = 0; i < _colliders.Length; i++) {
			_colliders[i].enabled = true;
			_colliders[i].isTrigger = true;
		}
	}

	void OnDestroy()
	{
		for (int i = 0; i < 9; i++) {
			crossMatch[i] = null;
		}
	}


}
