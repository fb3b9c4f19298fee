/*
 * Counts a UILabel up from 0 to a gained experience amount over _reachTargetDuration seconds,
 * stepping in FixedUpdate once GainExp starts it.
 */
using UnityEngine;

public class ExpIncreasLabel : MonoBehaviour {

	public float _reachTargetDuration = 1.0f;

	private int _currentExp;//当前的经验
	private int _targetExp;//目标经验
	private float _increaseStep;//每秒增长的单位 = _targetExpr / _reachTargetDuration;
	private bool _startGain;
	private float reachTargetDuration;
	
	
	private UILabel _targetLabel;
	
	void Awake()
	{
		_targetLabel = GetComponent<UILabel>();
	}
	
	public void GainExp(ushort exp)
	{
		_currentExp = 0;
		_targetExp = exp;
		_increaseStep = exp / _reachTargetDuration;
		reachTargetDuration = _reachTargetDuration;

		if(_targetLabel != null)
		{
			_targetLabel.text = string.Format("+ {0}", _currentExp);
		}
		
		_startGain = true;
	}
	
	void FixedUpdate()
	{
		if(_startGain)
		{
			reachTargetDuration -= Time.deltaTime;
			// In FixedUpdate deltaTime is the fixed step, so 100 exp over 1 second at 0.02 adds 2
			// per tick. At 20 exp the step rounds 0.4 to 0, and the label jumps to 20 when the
			// time runs out.
			int step = Mathf.RoundToInt(_increaseStep * Time.deltaTime);
			_currentExp += step;
			
			if(reachTargetDuration <= 0 || _currentExp > _targetExp)
			{
				_currentExp = _targetExp;
				_startGain = false;
			}
			
			if(_targetLabel != null)
			{
				_targetLabel.text = string.Format("+ {0}", _currentExp);
			}
		}
	}
}
