/*
 * Folds up to four leader skills into one set of battle modifiers. Initialize reads each skill's
 * data and, for each castwhat that is a defined eLeaderSkillType, stores the slot in _updateIndex
 * and dispatches through AddLeaderSkillBehaviour to an Update_ method. That method merges
 * castvalue and castvalue2 into _skillValues. Public getters and Check methods read the merged
 * values: rates start at 1 and grow by addition, flat bonuses sum, cube drop rates shift between
 * element pairs within BattleConst bounds, and cube requirement reductions sum per element. Before
 * Initialize, _skillValues is a default struct whose dictionaries and arrays are null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public struct sSkillValues
{
	public float AttackUp_XRate;               			// 增加角色攻擊力 * X%
	/// <summary>
	/// Key is a removed-cube threshold; value is the summed bonus of every skill whose threshold is
	/// at or below that key.
	/// </summary>
	public Dictionary<int, float> AttackUp_RemoveCubeXNumberAddYRate; // 消除方塊超過X個提升角色攻擊力 * Y%
	/// <summary>
	/// Key is an HP percent threshold; value is the summed bonus of every skill whose threshold is
	/// at or above that key.
	/// </summary>
	public Dictionary<int, float> AttackUp_HpDownBelowXPercentAddYRate;  // 角色HP總和低於X%攻擊力提升 * Y%
	public float AttackUp_AddPointX;
	public float HpUp_XRate;
	public float HpUp_AddPointX;
	public float HpRecover_RemoveCubeAddPointX;
	public float FeverTimeUp_XSecond;
	public float EnemySlowDown_XPercent;
	public float HurtDamageDown_XPercent;
	/// <summary>
	/// Indexed 0 Earth, 1 Water, 2 Fire, 3 Wind, matching the Update_ and GetSkillRequireDown_
	/// methods below.
	/// </summary>
	public int[] ElementCubeAppearRate;
	public int[] SkillRequireCubeXNumer;

	/// <summary>
	/// Rates start at 1 so an unboosted multiplier leaves values unchanged, the four drop rates
	/// start at 25 each for a total of 100, and the collections are created here because a default
	/// struct holds nulls.
	/// </summary>
	public sSkillValues(bool init)
	{
		AttackUp_XRate = 1;
		AttackUp_RemoveCubeXNumberAddYRate = new Dictionary<int, float>();
		AttackUp_RemoveCubeXNumberAddYRate.Clear();
		AttackUp_HpDownBelowXPercentAddYRate = new Dictionary<int, float>();
		AttackUp_HpDownBelowXPercentAddYRate.Clear();
		AttackUp_AddPointX = 0;
		HpUp_XRate = 1;
		HpUp_AddPointX = 0;
		HpRecover_RemoveCubeAddPointX = 0;
		FeverTimeUp_XSecond = 0;
		EnemySlowDown_XPercent = 0;
		HurtDamageDown_XPercent = 0;
		ElementCubeAppearRate = new int[]{25,25,25,25};
		SkillRequireCubeXNumer = new int[]{0,0,0,0};
	}
}

public class LeaderSkill : MonoBehaviour
{
	/// <summary>
	/// Initialize reads slots 0 to 3, so this array needs all four entries set first.
	/// </summary>
	public ushort[] LeaderSkillID = new ushort[4];
	
	private sLeaderSkill[] _leaderSkills = new sLeaderSkill[4];
	private sSkillValues _skillValues;
	/// <summary>
	/// Passes the slot being merged to the Update_ methods in place of a parameter; it must be set
	/// before AddLeaderSkillBehaviour runs.
	/// </summary>
	private int _updateIndex;
	
	private bool _initialize = false;
	
	public void Initialize()
	{
		_initialize = true;
		
		// Resetting here means a second Initialize rebuilds the totals from scratch rather than
		// stacking each skill twice.
		_skillValues = new sSkillValues(true);
		
		for(int i=0; i<4; i++)
		{
			_leaderSkills[i]._skillID = LeaderSkillID[i];
			_leaderSkills[i]._skillData = DataTableManager.GetSkillData( LeaderSkillID[i] );
			
			// Enum.IsDefined throws if castwhat's type differs from the enum's underlying type.
			if( System.Enum.IsDefined(typeof(eLeaderSkillType), _leaderSkills[i]._skillData.castwhat) == true  )
			{
				_leaderSkills[i]._leaderSkillType = (eLeaderSkillType)_leaderSkills[i]._skillData.castwhat;
				_updateIndex = i;
				AddLeaderSkillBehaviour();
			}
			else
			{
				_leaderSkills[i]._leaderSkillType = eLeaderSkillType.lst_None;
			}
		}
	}

	private void AddLeaderSkillBehaviour()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		
		// Types with no case here, such as lst_None, add nothing.
		switch(tgt._leaderSkillType)
		{
		case eLeaderSkillType.lst_AttackUp_XRate:
			Update_AttackUp_XRate();
			break;
		case eLeaderSkillType.lst_AttackUp_RemoveCubeXNumberAddYRate:
			Update_AttackUp_RemoveCubeXNumberAddYRate();
			break;
		case eLeaderSkillType.lst_AttackUp_HpDownBelowXPercentAddYRate:
			Update_AttackUp_HpDownBelowXPercentAddYRate();
			break;
		case eLeaderSkillType.lst_AttackUp_AddPointX:
			Update_AttackUp_AddPointX();
			break;
		case eLeaderSkillType.lst_HpUp_XRate:
			Update_HpUp_XRate();
			break;
		case eLeaderSkillType.lst_HpUp_AddPointX:
			Update_HpUp_AddPointX();
			break;
		case eLeaderSkillType.lst_HpRecover_RemoveCubeAddPointX:
			Update_HpRecover_RemoveCubeAddPointX();
			break;
		case eLeaderSkillType.lst_FeverTimeUp_XSecond:
			Update_FeverTimeUp_XSecond();
			break;
		case eLeaderSkillType.lst_EnemySlowDown_XPercent:
			Update_EnemySlowDown_XPercent();
			break;
		case eLeaderSkillType.lst_HurtDamageDown_XPercent:
			Update_HurtDamageDown_XPercent();
			break;
		case eLeaderSkillType.lst_EarthUpWindDown_XPercent:
			Update_EarthUpWindDown_XPercent();
			break;
		case eLeaderSkillType.lst_WindUpEarthDown_XPercent:
			Update_WindUpEarthDown_XPercent();
			break;
		case eLeaderSkillType.lst_WaterUpFireDown_XPercent:
			Update_WaterUpFireDown_XPercent();
			break;
		case eLeaderSkillType.lst_FireUpWaterDown_XPercent:
			Update_FireUpWaterDown_XPercent();
			break;		
		case eLeaderSkillType.lst_SkillRequireDownEarthWater_XNumer:
			Update_SkillRequireDownEarthWater_XNumer();
			break;
		case eLeaderSkillType.lst_SkillRequireDownEarthFire_XNumer:
			Update_SkillRequireDownEarthFire_XNumer();
			break;
		case eLeaderSkillType.lst_SkillRequireDownWindEarth_XNumer:
			Update_SkillRequireDownWindEarth_XNumer();
			break;
		case eLeaderSkillType.lst_SkillRequireDownWaterFire_XNumer:
			Update_SkillRequireDownWaterFire_XNumer();
			break;
		case eLeaderSkillType.lst_SkillRequireDownWaterWind_XNumer:
			Update_SkillRequireDownWaterWind_XNumer();
			break;
		case eLeaderSkillType.lst_SkillRequireDownFireWind_XNumer:
			Update_SkillRequireDownFireWind_XNumer();
			break;
		case eLeaderSkillType.lst_SkillRequireDownEarthWaterFire_XNumer:
			Update_SkillRequireDownEarthWaterFire_XNumer();
			break;
		case eLeaderSkillType.lst_SkillRequireDownWindEarthFire_XNumer:
			Update_SkillRequireDownWindEarthFire_XNumer();
			break;
		case eLeaderSkillType.lst_SkillRequireDownWaterFireWind_XNumer:
			Update_SkillRequireDownWaterFireWind_XNumer();
			break;
		case eLeaderSkillType.lst_SkillRequireDownAllElement_XNumber:
			Update_SkillRequireDownAllElement_XNumber();
			break;
		}
	}
	
	/// <summary>
	/// GUILayout calls only work during an OnGUI pass.
	/// </summary>
	void PrintSkillValue()
	{
		GUILayout.Label("所有角色攻擊力提高[" + _skillValues.AttackUp_XRate + "]倍", GUILayout.Width(400f));
		foreach (KeyValuePair<int, float> item in _skillValues.AttackUp_RemoveCubeXNumberAddYRate) 
		{
			GUILayout.Label("除的方塊達[" + item.Key + "]個或以上時，該次攻擊力提高[" + item.Value + "]倍", GUILayout.Width(400f));
		}
		foreach (KeyValuePair<int, float> item in _skillValues.AttackUp_HpDownBelowXPercentAddYRate) 
		{
			GUILayout.Label("角色HP總和低於[" + item.Key + "]%時，攻擊力提高[" + item.Value + "]倍", GUILayout.Width(210f));
		}
		GUILayout.Label("所有角色攻擊力增加[" + _skillValues.AttackUp_AddPointX + "]點", GUILayout.Width(400f));
		GUILayout.Label("使角色HP提高[" + _skillValues.HpUp_XRate + "]倍", GUILayout.Width(400f));
		GUILayout.Label("角色HP總和增加[" + _skillValues.HpUp_AddPointX + "]點", GUILayout.Width(400f));
		GUILayout.Label("每次消除方塊時，同時回復角色HP[" + _skillValues.HpRecover_RemoveCubeAddPointX + "]點", GUILayout.Width(400f));
		GUILayout.Label("使Fever狀態持續時間延長[" + _skillValues.FeverTimeUp_XSecond + "]秒", GUILayout.Width(400f));
		GUILayout.Label("所有敵人移動速度下降[" + _skillValues.EnemySlowDown_XPercent + "]%", GUILayout.Width(400f));
		GUILayout.Label("使角色HP每次受到的傷害減少[" + _skillValues.HurtDamageDown_XPercent + "]%", GUILayout.Width(400f));
		GUILayout.Label("方塊出現機率: 雷 水 火 樹", GUILayout.Width(400f));
		GUILayout.Label("雷:" + _skillValues.ElementCubeAppearRate[0], GUILayout.Width(400f));
		GUILayout.Label("水:" + _skillValues.ElementCubeAppearRate[1], GUILayout.Width(400f));
		GUILayout.Label("火:" + _skillValues.ElementCubeAppearRate[2], GUILayout.Width(400f));
		GUILayout.Label("樹:" + _skillValues.ElementCubeAppearRate[3], GUILayout.Width(400f));
		GUILayout.Label("降低技能需求方塊: 雷 水 火 樹", GUILayout.Width(400f));
		GUILayout.Label("雷:" + _skillValues.SkillRequireCubeXNumer[0], GUILayout.Width(400f));
		GUILayout.Label("水:" + _skillValues.SkillRequireCubeXNumer[1], GUILayout.Width(400f));
		GUILayout.Label("火:" + _skillValues.SkillRequireCubeXNumer[2], GUILayout.Width(400f));
		GUILayout.Label("樹:" + _skillValues.SkillRequireCubeXNumer[3], GUILayout.Width(400f));
	}
	
	void OnGUI()
	{
	}

	// 增加角色攻擊力 * X%
	private void Update_AttackUp_XRate()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		// castvalue is a total multiplier, so 1 is taken off to get the bonus, and values below 1
		// add nothing. Skills of 1.5 and 1.2 give 1 + 0.5 + 0.2 = 1.7, a sum rather than the
		// product 1.8.
		float value = tgt._skillData.castvalue - 1;
		if (value <= 0) {
			value = 0;
		}
		_skillValues.AttackUp_XRate += value;
	}
	
	public float GetAttackUp_XRate()
	{
		return _skillValues.AttackUp_XRate;
	}
	
	// 消除方塊超過X個提升角色攻擊力 * Y%
	private void Update_AttackUp_RemoveCubeXNumberAddYRate()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		float value = tgt._skillData.castvalue2;
		if (value <= 0) {
			value = 0;
		}
		int itemKey = (int)tgt._skillData.castvalue;
		// A threshold of 0 is skipped, so no skill ever adds key 0.
		if( itemKey != 0 )
		{
			if (_skillValues.AttackUp_RemoveCubeXNumberAddYRate.ContainsKey(itemKey) == false) 
			{
				// A new threshold starts from the value of the nearest lower threshold, or 0
				// through FirstOrDefault when none is lower. This way it already holds the bonuses
				// that apply below it before its own bonus is added.
				float carried = _skillValues.AttackUp_RemoveCubeXNumberAddYRate.Where(p => p.Key < itemKey).OrderByDescending(p => p.Key).Select(p => p.Value).FirstOrDefault();
				_skillValues.AttackUp_RemoveCubeXNumberAddYRate.Add(itemKey, carried);
			}
			
			// The keys are copied to a list first because assigning through the indexer while
			// enumerating the dictionary can throw InvalidOperationException.
			List<int> keyList = _skillValues.AttackUp_RemoveCubeXNumberAddYRate.Keys.ToList();
			for (int i=0; i<keyList.Count; i++) 
			{
				// The bonus goes to this threshold and every higher one. Trace: (5, 0.3) gives
				// {5:0.3}; (8, 0.2) carries 0.3 into 8 and gives {5:0.3, 8:0.5}; (3, 0.1) starts
				// at 0 and gives {3:0.1, 5:0.4, 8:0.6}.
				if (keyList[i] >= itemKey)
				{
					float attackPoint = _skillValues.AttackUp_RemoveCubeXNumberAddYRate[keyList[i]] + value;
					_skillValues.AttackUp_RemoveCubeXNumberAddYRate[keyList[i]] = attackPoint;
				}
			}
		}
		
		foreach (KeyValuePair<int, float> item in _skillValues.AttackUp_RemoveCubeXNumberAddYRate)
		{
			Debug.Log("RemoveCubeXNumberAddYRate NumberAndValue Cube Number=" + item.Key + " rate=" + item.Value);
		}
	}

	/// <summary>
	/// Returns the value of the largest threshold at or below XNumber, or 1 when no threshold
	/// qualifies.
	/// </summary>
	public float CheckAttackUp_RemoveCubeXNumberAddYRate(int XNumber)
	{
		int key = 0;
		float rate = 1;
		foreach (KeyValuePair<int, float> item in _skillValues.AttackUp_RemoveCubeXNumberAddYRate) 
		{
			// The key <= item.Key test keeps the largest qualifying threshold whatever the
			// dictionary's order. With {3:0.1, 5:0.4, 8:0.6}, XNumber 6 returns 0.4, XNumber 8
			// returns 0.6 and XNumber 2 returns 1.
			if (item.Key <= XNumber && key <= item.Key){
				key = item.Key;
				rate = item.Value;
			}
		}
		return rate;
	}
		
	// 角色HP總和低於X%攻擊力提升 * Y%
	private void Update_AttackUp_HpDownBelowXPercentAddYRate()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		float value = tgt._skillData.castvalue2;
		if (value <= 0) {
			value = 0;
		}
		int itemKey = (int)tgt._skillData.castvalue;
		if( itemKey != 0 )
		{
			if (_skillValues.AttackUp_HpDownBelowXPercentAddYRate.ContainsKey(itemKey) == false) 
			{
				// The mirror of the cube case: a new HP threshold starts from the nearest higher
				// threshold, or 0 when none is higher.
				float carried = _skillValues.AttackUp_HpDownBelowXPercentAddYRate.Where(p => p.Key > itemKey).OrderBy(p => p.Key).Select(p => p.Value).FirstOrDefault();
				_skillValues.AttackUp_HpDownBelowXPercentAddYRate.Add(itemKey, carried);
			}
			
			List<int> keyList = _skillValues.AttackUp_HpDownBelowXPercentAddYRate.Keys.ToList();
			for (int i=0; i<keyList.Count; i++) 
			{
				// The bonus goes to this threshold and every lower one, since lower HP also
				// satisfies the higher thresholds. Trace: (50, 0.2) gives {50:0.2}; (30, 0.3)
				// carries 0.2 and gives {30:0.5, 50:0.2}.
				if (keyList[i] <= itemKey)
				{
					float attackPoint = _skillValues.AttackUp_HpDownBelowXPercentAddYRate[keyList[i]] + value;
					_skillValues.AttackUp_HpDownBelowXPercentAddYRate[keyList[i]] = attackPoint;
				}
			}
		}
		foreach (KeyValuePair<int, float> item in _skillValues.AttackUp_HpDownBelowXPercentAddYRate)
		{
			Debug.Log("HpDownBelowXPercentAddYRate PercentAndValue Key=" + item.Key + " rate=" + item.Value);
		}
	}

	public float CheckAttackUp_HpDownBelowXPercentAddYRate(int XPercent)
	{
		int key = 100;
		float rate = 1;
		foreach (KeyValuePair<int, float> item in _skillValues.AttackUp_HpDownBelowXPercentAddYRate) 
		{
			// Keeps the smallest threshold at or above XPercent, so HP exactly at a threshold
			// qualifies. Because key starts at 100, thresholds above 100 never match. With
			// {30:0.5, 50:0.2}, XPercent 25 returns 0.5, 40 returns 0.2 and 60 returns 1.
			if (item.Key >= XPercent && key >= item.Key){
				key = item.Key;
				rate = item.Value;
			}
		}
		return rate;
	}

	private void Update_AttackUp_AddPointX()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		// Flat bonuses sum with no clamp, so a negative castvalue lowers the total.
		float value = tgt._skillData.castvalue;
		_skillValues.AttackUp_AddPointX += value;
	}
	
	public float GetAttackUp_AddPointX()
	{
		return _skillValues.AttackUp_AddPointX;
	}
	
	private void Update_HpUp_XRate()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		// Works like the attack multiplier: skills of 1.3 and 1.1 give an HP rate of 1.4.
		float value = tgt._skillData.castvalue - 1;
		if (value <= 0) {
			value = 0;
		}
		_skillValues.HpUp_XRate += value;
	}
	
	public float GetHpUp_XRate()
	{
		return _skillValues.HpUp_XRate;
	}
	
	private void Update_HpUp_AddPointX()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		float value = tgt._skillData.castvalue;
		_skillValues.HpUp_AddPointX += value;
	}
	
	public float GetHpUp_AddPointX()
	{
		return _skillValues.HpUp_AddPointX;
	}
	
	private void Update_HpRecover_RemoveCubeAddPointX()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		float value = tgt._skillData.castvalue;
		_skillValues.HpRecover_RemoveCubeAddPointX += value;
	}
	
	public float GetHpRecover_RemoveCubeAddPointX()
	{
		return _skillValues.HpRecover_RemoveCubeAddPointX;
	}

	private void Update_FeverTimeUp_XSecond()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		float value = tgt._skillData.castvalue;
		_skillValues.FeverTimeUp_XSecond += value;
	}
	
	public float GetFeverTimeUp_XSecond()
	{
		return _skillValues.FeverTimeUp_XSecond;
	}

	private void Update_EnemySlowDown_XPercent()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		float value = tgt._skillData.castvalue;
		// Percentages add with no upper bound here, so two 10 percent skills give 20.
		_skillValues.EnemySlowDown_XPercent += value;
	}
	
	public float GetEnemySlowDown_XPercent()
	{
		return _skillValues.EnemySlowDown_XPercent;
	}
	
	private void Update_HurtDamageDown_XPercent()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		float value = tgt._skillData.castvalue;
		_skillValues.HurtDamageDown_XPercent += value;
	}
	
	public float GetHurtDamageDown_XPercent()
	{
		return _skillValues.HurtDamageDown_XPercent;
	}

	private void Update_EarthUpWindDown_XPercent()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		int value = (int)tgt._skillData.castvalue;
		
		// Moves castvalue points from Wind (index 3) to Earth (index 0); 25/25 with a value of 10
		// becomes 35/15. Each side is clamped on its own, so once a clamp applies the four rates
		// no longer total 100.
		_skillValues.ElementCubeAppearRate[0] += value;
		_skillValues.ElementCubeAppearRate[3] -= value;
		
		if (_skillValues.ElementCubeAppearRate[0] > BattleConst.CubeDropElementRateMax) { ///大於上限
			_skillValues.ElementCubeAppearRate[0] = BattleConst.CubeDropElementRateMax;
		}
		if (_skillValues.ElementCubeAppearRate[3] < BattleConst.CubeDropElementRateMin) { ///小於下限
			_skillValues.ElementCubeAppearRate[3] = BattleConst.CubeDropElementRateMin;
		}
	}
	private void Update_WindUpEarthDown_XPercent()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		int value = (int)tgt._skillData.castvalue;
		
		// The reverse shift, moving points from Earth to Wind, with the same independent clamps.
		_skillValues.ElementCubeAppearRate[0] -= value;
		_skillValues.ElementCubeAppearRate[3] += value;
		
		if (_skillValues.ElementCubeAppearRate[3] > BattleConst.CubeDropElementRateMax) { ///大於上限
			_skillValues.ElementCubeAppearRate[3] = BattleConst.CubeDropElementRateMax;
		}
		if (_skillValues.ElementCubeAppearRate[0] < BattleConst.CubeDropElementRateMin) { ///小於下限
			_skillValues.ElementCubeAppearRate[0] = BattleConst.CubeDropElementRateMin;
		}
	}
	private void Update_WaterUpFireDown_XPercent()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		int value = (int)tgt._skillData.castvalue;
		
		// The same shift for the Water and Fire pair: Water rises and Fire falls.
		_skillValues.ElementCubeAppearRate[1] += value;
		_skillValues.ElementCubeAppearRate[2] -= value;
		
		if (_skillValues.ElementCubeAppearRate[1] > BattleConst.CubeDropElementRateMax) { ///大於上限
			_skillValues.ElementCubeAppearRate[1] = BattleConst.CubeDropElementRateMax;
		}
		if (_skillValues.ElementCubeAppearRate[2] < BattleConst.CubeDropElementRateMin) { ///小於下限
			_skillValues.ElementCubeAppearRate[2] = BattleConst.CubeDropElementRateMin;
		}
	}
	private void Update_FireUpWaterDown_XPercent()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		int value = (int)tgt._skillData.castvalue;
		
		// The reverse of the Water and Fire shift: Fire rises and Water falls.
		_skillValues.ElementCubeAppearRate[1] -= value;
		_skillValues.ElementCubeAppearRate[2] += value;
		
		if (_skillValues.ElementCubeAppearRate[2] > BattleConst.CubeDropElementRateMax) { ///大於上限
			_skillValues.ElementCubeAppearRate[2] = BattleConst.CubeDropElementRateMax;
		}
		if (_skillValues.ElementCubeAppearRate[1] < BattleConst.CubeDropElementRateMin) { ///小於下限
			_skillValues.ElementCubeAppearRate[1] = BattleConst.CubeDropElementRateMin;
		}
	}

	public int[] GetElementCubeAppearRate()
	{
		// Returns the stored array itself, so a caller's writes change these rates.
		return _skillValues.ElementCubeAppearRate;
	}
	
	private void Update_SkillRequireDownEarthWater_XNumer()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		// Each SkillRequireDown method adds castvalue to the reductions of the elements it names,
		// with no bound here. For example, EarthWater 2 then AllElement 1 gives [3, 3, 1, 1].
		int value = (int)tgt._skillData.castvalue;
		_skillValues.SkillRequireCubeXNumer[0] += value;
		_skillValues.SkillRequireCubeXNumer[1] += value;
	}
	
	private void Update_SkillRequireDownEarthFire_XNumer()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		int value = (int)tgt._skillData.castvalue;
		_skillValues.SkillRequireCubeXNumer[0] += value;
		_skillValues.SkillRequireCubeXNumer[2] += value;
	}
	
	private void Update_SkillRequireDownWindEarth_XNumer()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		int value = (int)tgt._skillData.castvalue;
		_skillValues.SkillRequireCubeXNumer[0] += value;
		_skillValues.SkillRequireCubeXNumer[3] += value;
	}
	
	private void Update_SkillRequireDownWaterFire_XNumer()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		int value = (int)tgt._skillData.castvalue;
		_skillValues.SkillRequireCubeXNumer[1] += value;
		_skillValues.SkillRequireCubeXNumer[2] += value;
	}
	
	private void Update_SkillRequireDownWaterWind_XNumer()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		int value = (int)tgt._skillData.castvalue;
		_skillValues.SkillRequireCubeXNumer[1] += value;
		_skillValues.SkillRequireCubeXNumer[3] += value;
	}
	
	private void Update_SkillRequireDownFireWind_XNumer()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		int value = (int)tgt._skillData.castvalue;
		_skillValues.SkillRequireCubeXNumer[2] += value;
		_skillValues.SkillRequireCubeXNumer[3] += value;
	}
	
	private void Update_SkillRequireDownEarthWaterFire_XNumer()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		int value = (int)tgt._skillData.castvalue;
		_skillValues.SkillRequireCubeXNumer[0] += value;
		_skillValues.SkillRequireCubeXNumer[1] += value;
		_skillValues.SkillRequireCubeXNumer[2] += value;
	}
	
	private void Update_SkillRequireDownWindEarthFire_XNumer()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		int value = (int)tgt._skillData.castvalue;
		_skillValues.SkillRequireCubeXNumer[0] += value;
		_skillValues.SkillRequireCubeXNumer[2] += value;
		_skillValues.SkillRequireCubeXNumer[3] += value;
	}
	
	private void Update_SkillRequireDownWaterFireWind_XNumer()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		int value = (int)tgt._skillData.castvalue;
		_skillValues.SkillRequireCubeXNumer[1] += value;
		_skillValues.SkillRequireCubeXNumer[2] += value;
		_skillValues.SkillRequireCubeXNumer[3] += value;
	}
	
	private void Update_SkillRequireDownAllElement_XNumber()
	{
		sLeaderSkill tgt = _leaderSkills[_updateIndex];
		int value = (int)tgt._skillData.castvalue;
		_skillValues.SkillRequireCubeXNumer[0] += value;
		_skillValues.SkillRequireCubeXNumer[1] += value;
		_skillValues.SkillRequireCubeXNumer[2] += value;
		_skillValues.SkillRequireCubeXNumer[3] += value;
	}
	
	public int GetSkillRequireDown_Earth()
	{
		// Index 0 is Earth, matching the elements that the Update_ methods raise.
		return _skillValues.SkillRequireCubeXNumer[0];
	}
	
	public int GetSkillRequireDown_Water()
	{
		return _skillValues.SkillRequireCubeXNumer[1];
	}
	
	public int GetSkillRequireDown_Fire()
	{
		return _skillValues.SkillRequireCubeXNumer[2];
	}
	
	public int GetSkillRequireDown_Wind()
	{
		return _skillValues.SkillRequireCubeXNumer[3];
	}
}
