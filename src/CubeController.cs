//CubeController.cs
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The puzzle board. It drops element cubes into its lines, counts the combos of their breaks,
/// and passes fever, pause and type changes on to every cube.
/// The board is centred on this object: BattleSetting.BrickColumnCount lines of
/// BattleSetting.BrickRowCount slots, one BattleConst.ElementActualCubeWidth apart (CubeSprite
/// swaps only cubes nearer than ElementCubeWidth, and drags half of that pitch). Each cube type
/// has its own prefab, Resources BattleConst.BattlePrefabPath + its cube name.
/// </summary>
public class CubeController : MonoBehaviour
{
	public event Action<AttackInfo> ComboCountUpdate;
	public event Action<List<ElementCube>> OnCubeSPIGain;
	public event Action<List<ElementCube>> OnCubeChangeType;
	public event Action OnComboFadeOut;

	private sCubeStartSpawnInfo[] _spawnInfos;
	private ElementCube[] _cubePrefabs;
	private List<ElementCube> _cubes = new List<ElementCube>();
	// Cubes reported broken and not yet counted, one list per match.
	private List<List<ElementCube>> _brokenGroups = new List<List<ElementCube>>();
	private int[] _cubeAppearRate = { 25, 25, 25, 25 };
	private int _cubeID;

	private int _comboCount;
	private float _comboRestTime;
	private float _dropRestTime;
	private Vector3 _comboPosition;

	private bool _battleRun;
	private bool _battleStart;
	private bool _fever;
	private CubeSprite _autoPlaySprite;

	/// <summary>
	/// With the combo-extend item the combo lasts ComboCountIntervalExtendTime without a break.
	/// </summary>
	public bool isComboExtendTime { get; set; }

	public int ComboCount
	{
		get { return _comboCount; }
	}

	/// <summary>
	/// Average local position of the cubes of the last counted match.
	/// </summary>
	public Vector3 ComboPosition
	{
		get { return _comboPosition; }
	}

	void Awake()
	{
		// Nothing drops before PreBattleStart.
		enabled = false;
	}

	void FixedUpdate()
	{
		_dropRestTime -= Time.deltaTime;
		if (_dropRestTime <= 0)
		{
			_dropRestTime = BattleConst.CubeDropTime;
			DropCubes();
		}

		if (_comboCount > 0)
		{
			_comboRestTime -= Time.deltaTime;
			if (_comboRestTime <= 0)
			{
				_comboCount = 0;
				if (OnComboFadeOut != null)
				{
					OnComboFadeOut();
				}
			}
		}
	}

	#region Battle
	public void Initialize()
	{
		_cubePrefabs = new ElementCube[4];
		for (int i = 0; i < _cubePrefabs.Length; i++)
		{
			_cubePrefabs[i] = (ElementCube)Resources.Load(BattleConst.BattlePrefabPath + CubeName((eElementCubeType)i), typeof(ElementCube));
		}

		// Each line spawns one slot above its top slot.
		_spawnInfos = new sCubeStartSpawnInfo[BattleSetting.BrickColumnCount];
		for (int i = 0; i < _spawnInfos.Length; i++)
		{
			_spawnInfos[i].CubeStartSpawnPosition = new Vector3(LineX(i), SlotY(BattleSetting.BrickRowCount), 0);
			_spawnInfos[i].CubeSlotLineCount = BattleSetting.BrickRowCount;
			_spawnInfos[i].SetLineIndxe(i);
		}
	}

	/// <summary>
	/// The board starts filling, during the count down.
	/// </summary>
	public void PreBattleStart()
	{
		_battleRun = true;
		_dropRestTime = 0;
		enabled = true;
	}

	/// <summary>
	/// Matches count as combos from here on; those made while the board fills only clear.
	/// </summary>
	public void BattleStart()
	{
		_battleStart = true;
	}

	public void BattleEnd()
	{
		_battleRun = false;
		_battleStart = false;
		enabled = false;
		CancelInvoke();
		_brokenGroups.Clear();
		foreach (ElementCube cube in _cubes)
		{
			cube.Pause();
		}
	}

	public void Pause()
	{
		enabled = false;
		foreach (ElementCube cube in _cubes)
		{
			cube.Pause();
		}
	}

	public void Unpause()
	{
		enabled = _battleRun;
		foreach (ElementCube cube in _cubes)
		{
			cube.Unpause();
		}
	}

	public void ActivateFever()
	{
		_fever = true;
		foreach (ElementCube cube in _cubes)
		{
			cube.ActivateFever();
		}
	}

	public void DeactivateFever()
	{
		_fever = false;
		foreach (ElementCube cube in _cubes)
		{
			cube.DeactivateFever();
		}
	}
	#endregion

	#region Cube
	/// <summary>
	/// Drop weights of the earth, water, fire and wind cubes.
	/// </summary>
	public void SetCubeAppearRate(int[] cubeAppearRate)
	{
		_cubeAppearRate = cubeAppearRate;
	}

	/// <summary>
	/// Every cube not of cubeType, and not breaking, turns into cubeType.
	/// </summary>
	public void ChangeCubeTypeToOthers(eElementCubeType cubeType)
	{
		List<ElementCube> changedCubes = new List<ElementCube>();
		foreach (ElementCube cube in _cubes)
		{
			if (cube._cubeType != cubeType && !cube.willDestroy)
			{
				cube.ChangeCubeType(cubeType, CubeName(cubeType));
				changedCubes.Add(cube);
			}
		}

		if (OnCubeChangeType != null)
		{
			OnCubeChangeType(changedCubes);
		}
	}

	/// <summary>
	/// A line short of cubes gets one new cube at its spawn point once all its cubes are at rest,
	/// so a new cube, falling faster, never overtakes one that is still falling.
	/// </summary>
	void DropCubes()
	{
		for (int i = 0; i < _spawnInfos.Length; i++)
		{
			int count = 0;
			bool atRest = true;
			foreach (ElementCube cube in _cubes)
			{
				if (cube.LineIndex == _spawnInfos[i].CubeLine)
				{
					count++;
					atRest = atRest && cube.IamSTOP;
				}
			}

			if (count < _spawnInfos[i].CubeSlotLineCount && atRest)
			{
				SpawnCube(_spawnInfos[i]);
			}
		}
	}

	void SpawnCube(sCubeStartSpawnInfo spawnInfo)
	{
		ElementCube cube = (ElementCube)Instantiate(_cubePrefabs[(int)RandomCubeType()]);
		cube.transform.parent = transform;
		cube.transform.localPosition = spawnInfo.CubeStartSpawnPosition;
		cube.transform.localScale = Vector3.one;
		HelpTools.ChangeLayer(cube, gameObject.layer);

		// CubeID is set before the cube's Start, which copies it into BrokenIndex.
		_cubeID++;
		cube.CubeID = _cubeID;
		cube.LineIndex = spawnInfo.CubeLine;
		cube.ElementCubeBroken += HandleElementCubeBroken;
		cube.Initialize();
		if (_fever)
		{
			cube.ActivateFever();
		}
		_cubes.Add(cube);
	}

	/// <summary>
	/// Weighted draw: with weights 25/25/25/25 each type has a quarter.
	/// </summary>
	eElementCubeType RandomCubeType()
	{
		int total = 0;
		for (int i = 0; i < _cubeAppearRate.Length; i++)
		{
			total += _cubeAppearRate[i];
		}

		int value = UnityEngine.Random.Range(0, total);
		for (int i = 0; i < _cubeAppearRate.Length; i++)
		{
			if (value < _cubeAppearRate[i])
			{
				return (eElementCubeType)i;
			}
			value -= _cubeAppearRate[i];
		}
		return eElementCubeType.EarthCube;
	}

	static string CubeName(eElementCubeType cubeType)
	{
		switch (cubeType)
		{
		case eElementCubeType.EarthCube:
			return BattleConst.EarthName;
		case eElementCubeType.WaterCube:
			return BattleConst.WaterName;
		case eElementCubeType.FireCube:
			return BattleConst.FireName;
		case eElementCubeType.WindCube:
			return BattleConst.WindName;
		default:
			return string.Empty;
		}
	}

	// Centre x of a line.
	static float LineX(int line)
	{
		return (line - (BattleSetting.BrickColumnCount - 1) / 2f) * BattleConst.ElementActualCubeWidth;
	}

	// Centre y of a slot, counted up from the bottom slot 0.
	static float SlotY(int slot)
	{
		return (slot - (BattleSetting.BrickRowCount - 1) / 2f) * BattleConst.ElementActualCubeWidth;
	}
	#endregion

	#region Combo
	/// <summary>
	/// Several detectors of one match may report it; reports that share a cube are one match.
	/// They are counted ComboCalculateTime after the last report.
	/// </summary>
	void HandleElementCubeBroken(ElementCube[] crossMatch)
	{
		List<ElementCube> group = new List<ElementCube>();
		for (int i = 0; i < crossMatch.Length; i++)
		{
			if (crossMatch[i] != null && !crossMatch[i].willDestroy && !group.Contains(crossMatch[i]))
			{
				group.Add(crossMatch[i]);
			}
		}

		foreach (List<ElementCube> brokenGroup in _brokenGroups.ToArray())
		{
			if (brokenGroup.Exists(cube => group.Contains(cube)))
			{
				_brokenGroups.Remove(brokenGroup);
				foreach (ElementCube cube in brokenGroup)
				{
					if (!group.Contains(cube))
					{
						group.Add(cube);
					}
				}
			}
		}
		_brokenGroups.Add(group);

		CancelInvoke("CalculateCombo");
		Invoke("CalculateCombo", BattleConst.ComboCalculateTime);
	}

	/// <summary>
	/// A match breaks when at least 3 of its cubes are still at rest and of the reporting cube's
	/// type; otherwise its cubes go back to normal.
	/// </summary>
	void CalculateCombo()
	{
		List<List<ElementCube>> groups = _brokenGroups;
		_brokenGroups = new List<List<ElementCube>>();

		foreach (List<ElementCube> group in groups)
		{
			eElementCubeType cubeType = group[0]._cubeType;
			List<ElementCube> breakCubes = group.FindAll(cube => cube != null && !cube.willDestroy && cube.IamSTOP && cube._cubeType == cubeType);
			if (breakCubes.Count >= 3)
			{
				BreakCubes(breakCubes);
			}
			else
			{
				foreach (ElementCube cube in group)
				{
					if (cube != null && !cube.willDestroy)
					{
						cube.CheckBrokenFail();
					}
				}
			}
		}
	}

	void BreakCubes(List<ElementCube> breakCubes)
	{
		// All are marked first, so a cube of the match above another is not set falling by it.
		foreach (ElementCube cube in breakCubes)
		{
			cube.willDestroy = true;
		}
		Vector3 position = Vector3.zero;
		foreach (ElementCube cube in breakCubes)
		{
			position += cube.transform.localPosition;
			_cubes.Remove(cube);
			cube.ScaleAndDestroy();
		}
		_comboPosition = position / breakCubes.Count;

		if (!_battleStart)
		{
			return;
		}

		_comboCount++;
		_comboRestTime = isComboExtendTime ? BattleConst.ComboCountIntervalExtendTime : BattleConst.ComboCountIntervalTime;

		AttackInfo attackInfo = new AttackInfo();
		attackInfo.Set(_comboCount, breakCubes[0].AttackType(), breakCubes.Count);

		AudioController.Play(BattleConst.FruitRemoveSoundName);

		if (ComboCountUpdate != null)
		{
			ComboCountUpdate(attackInfo);
		}
		if (OnCubeSPIGain != null)
		{
			OnCubeSPIGain(breakCubes);
		}
	}
	#endregion

	#region Auto Play
	/// <summary>
	/// Makes one swap of two free neighbouring cubes that lines up three of a kind, as a player's
	/// drag would. Returns false when no such swap is found.
	/// </summary>
	public bool AutoPlayPerStep()
	{
		int lines = BattleSetting.BrickColumnCount;
		int slots = BattleSetting.BrickRowCount;
		ElementCube[,] board = new ElementCube[lines, slots];
		foreach (ElementCube cube in _cubes)
		{
			if (cube.IamSTOP)
			{
				int line = Mathf.RoundToInt(cube.transform.localPosition.x / BattleConst.ElementActualCubeWidth + (lines - 1) / 2f);
				int slot = Mathf.RoundToInt(cube.transform.localPosition.y / BattleConst.ElementActualCubeWidth + (slots - 1) / 2f);
				if (InBoard(line, slot))
				{
					board[line, slot] = cube;
				}
			}
		}

		for (int line = 0; line < lines; line++)
		{
			for (int slot = 0; slot < slots; slot++)
			{
				if (TrySwap(board, line, slot, line + 1, slot) || TrySwap(board, line, slot, line, slot + 1))
				{
					return true;
				}
			}
		}
		return false;
	}

	bool TrySwap(ElementCube[,] board, int line, int slot, int otherLine, int otherSlot)
	{
		if (!InBoard(otherLine, otherSlot))
		{
			return false;
		}
		ElementCube cube = board[line, slot];
		ElementCube other = board[otherLine, otherSlot];
		if (cube == null || other == null || !cube.FreeCube() || !other.FreeCube() || cube._cubeType == other._cubeType)
		{
			return false;
		}

		board[line, slot] = other;
		board[otherLine, otherSlot] = cube;
		bool match = IsMatch(board, line, slot) || IsMatch(board, otherLine, otherSlot);
		board[line, slot] = cube;
		board[otherLine, otherSlot] = other;
		if (!match)
		{
			return false;
		}

		// The sprite is pushed half a pitch toward the other cube; its trigger then swaps them.
		_autoPlaySprite = cube._sprite;
		_autoPlaySprite.forceMove = true;
		_autoPlaySprite.OpenTrigger();
		_autoPlaySprite.transform.localPosition = new Vector3(otherLine - line, otherSlot - slot, 0) * (BattleConst.ElementActualCubeWidth / 2);
		CancelInvoke("AutoPlaySecondMove");
		Invoke("AutoPlaySecondMove", BattleConst.AutoPlaySecondMoveTime);
		return true;
	}

	/// <summary>
	/// Ends the push: a sprite that met no cube goes back to its cell.
	/// </summary>
	void AutoPlaySecondMove()
	{
		if (_autoPlaySprite != null)
		{
			_autoPlaySprite.forceMove = false;
			if (!_autoPlaySprite.Switching)
			{
				_autoPlaySprite.Reset();
			}
			_autoPlaySprite = null;
		}
	}

	bool IsMatch(ElementCube[,] board, int line, int slot)
	{
		eElementCubeType cubeType = board[line, slot]._cubeType;
		return SameTypeCount(board, line, slot, 1, 0, cubeType) + SameTypeCount(board, line, slot, -1, 0, cubeType) >= 2
			|| SameTypeCount(board, line, slot, 0, 1, cubeType) + SameTypeCount(board, line, slot, 0, -1, cubeType) >= 2;
	}

	// Cubes of cubeType in a row from (line, slot), not counting it, going one step at a time.
	int SameTypeCount(ElementCube[,] board, int line, int slot, int lineStep, int slotStep, eElementCubeType cubeType)
	{
		int count = 0;
		line += lineStep;
		slot += slotStep;
		while (InBoard(line, slot) && board[line, slot] != null && board[line, slot]._cubeType == cubeType)
		{
			count++;
			line += lineStep;
			slot += slotStep;
		}
		return count;
	}

	bool InBoard(int line, int slot)
	{
		return line >= 0 && line < BattleSetting.BrickColumnCount && slot >= 0 && slot < BattleSetting.BrickRowCount;
	}
	#endregion
}
