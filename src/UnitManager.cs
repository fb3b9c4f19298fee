/*
 * Keeps a grid-based battle field as a Unity singleton: it owns the player-side and enemy-side
 * unit lists, records which cells each unit occupies, and answers range, overlap and free-cell
 * queries for the units. Units enter through AddEnemy, AddTower or AddWall, which claim cells with
 * UnitOccupy; MoveUnit releases the old cells and claims the new ones; Unit_Dead releases the
 * cells, drops the unit from its list, raises the registered events and hands it back to the
 * generator. Each FixedUpdate runs every unit and then re-sorts the enemy render order by depth.
 * Awake must run first, and IniGridInfo must be called before any grid query, because
 * BattleGridInfo stays null until then. Most static helpers return an empty list, zero or false
 * when there is no instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 戰鬥單位管理者，負責即時更動單位位置
/// </summary>
public class UnitManager : MonoBehaviour 
{
    /// <summary>
    /// Grid origin in world space; IniGridInfo copies it into BattleGridInfo.StartPoint, so
    /// changing it afterwards has no effect until IniGridInfo runs again.
    /// </summary>
    [SerializeField]
    protected Vector3 GridStartPosition;
    /// <summary>
    /// 戰鬥單位管理者實體
    /// </summary>
    private static UnitManager _instance;
    /// <summary>
    /// 戰鬥單位管理者實體
    /// </summary>
    public static UnitManager Instance
	{
		// Set by the first Awake and cleared in OnDestroy, so it is null before the manager wakes
		// and after it is destroyed.
		get{return _instance;}
		// Protected so that only this class and subclasses can replace the singleton; Awake relies
		// on this to reject a second instance.
		protected set{_instance = value;}
	}

    public static Camera UnitCamera;
    /// <summary>
    /// 戰鬥單位顯示攝影機大小
    /// </summary>
    public int UNIT_CAMERA_SIZE = 5;
    /// <summary>
    /// 戰場寬度
    /// </summary>
    [SerializeField]
    protected float Grid_Width = 4;
    /// <summary>
    /// 戰場高度
    /// </summary>
    [SerializeField]
    protected float Grid_Height = 5;
    /// <summary>
    /// 戰場欄數
    /// </summary>
    [SerializeField]
    protected int Grid_Count_Cols = 6;
    /// <summary>
    /// 戰場列數
    /// </summary>
    [SerializeField]
    protected int Grid_Count_Rows = 8;

    /// <summary>
    /// 戰場資訊，用來控制空間
    /// </summary>
    private GridInfo BattleGridInfo;
    /// <summary>
    /// 玩家方戰鬥單位
    /// </summary>
    private List<Unit_Charactor> Players = new List<Unit_Charactor>();
    /// <summary>
    /// 怪物方戰鬥單位
    /// </summary>
    private List<Unit_Charactor> Enemys = new List<Unit_Charactor>();
    /// <summary>
    /// 怪物方戰鬥單位，依照到達位置前後擺放
    /// </summary>
    private List<Unit_Charactor> EnemysRender = new List<Unit_Charactor>();

    /// <summary>
    /// 顯示牆壁被打到時要做什麼的Event
    /// </summary>
    private Action<int> wallOnHit;

    /// <summary>
    /// 新增怪物UniqueUID
    /// </summary>
    private int EnemyCountUp;

    /// <summary>
    /// Raised from Unit_Dead with the group whose list has just become empty, before the per-unit
    /// death event for that same death.
    /// </summary>
    private Action<eGroup> allDeadDelegate;

    /// <summary>
    /// Raised once for each unit that Unit_Dead actually removes from a list, carrying that unit's
    /// group.
    /// </summary>
    private Action<eGroup> unitDeadDelegate;

    /// <summary>
    /// Raised only for enemy deaths, with the dead unit's world position, after the all-dead and
    /// unit-dead events.
    /// </summary>
    private Action<Vector3> unitDeadDropGoldDelegate;

    /// <summary>
    /// Raised by Unit_Damaged; the manager only relays the unit and the damage value, it does not
    /// change them.
    /// </summary>
    private Action<Unit_Charactor, int> unitDamagedDelegate;

    /// <summary>
    /// Created in Awake; it builds enemies and towers with an ID, takes back dead or cleared units
    /// through Recycle, and pre-instantiates models. Walls do not go through it.
    /// </summary>
    private UnitGenerater Generater;

    /// <summary>
    /// Cleared in OnDestroy.
    /// </summary>
    public HUDManager hudManager;

    /// <summary>
    /// Shared result buffer for GetBaseposOfClosestPos and Get_MovablePos_InRange. Each of those
    /// calls clears it first, so a list returned by one is overwritten by the next call to either;
    /// copy it if you need to keep it.
    /// </summary>
    private static List<GridPos> _accessGridPosList = new List<GridPos>();

    /// <summary>
    /// 遊戲進行時呼叫
    /// </summary>
    private void UnitRun()
    {
        // Iterates a snapshot so that a unit removed from Enemys during Run, for example through
        // Unit_Dead, does not break the enumeration. Enemies run before players on every tick.
        foreach(Unit_Charactor enemy in Enemys.ToArray())
        {
            // Null entries are skipped rather than removed.
            if (enemy != null)
                enemy.Run();
        }
        // Same snapshot reasoning as above, applied to the player list.
        foreach (Unit_Charactor player in Players.ToArray())
        {
            if (player != null)
                player.Run();
        }
    }
    /// <summary>
    /// Unity stops calling FixedUpdate while the component is disabled, which is how UnitPause
    /// halts every unit at once.
    /// </summary>
    private void FixedUpdate()
    {
        UnitRun();
        // Sorting by descending z gives the unit with the largest z RenderIndex 0. For example, z
        // values 3, 7 and 5 become the order 7, 5, 3 with indices 0, 1, 2. Every unit in this list
        // needs a non-null Entity, because the comparer reads its transform.
        if (EnemysRender.Count > 0)
        {
            EnemysRender.Sort(sortWorldPosZ);
            for (int i = 0; i < EnemysRender.Count; i++ )
            {
                EnemysRender[i].RenderIndex = i;
            }
        }
    }

    /// <summary>
    /// Layers applied through NGUITools.SetLayer: LAYER_UNIT to new enemies and LAYER_WALL to new
    /// towers. Both stay 0 unless something else assigns them.
    /// </summary>
    public static int LAYER_UNIT = 0;
    public static int LAYER_WALL = 0;

    /// <summary>
    /// 取消遊戲暫停
    /// </summary>
    public static void UnitUnpause()
    {
        // Re-enabling the component resumes FixedUpdate, so UnitRun and the render sort start
        // again. The individual units are then unpaused in list order, enemies first.
        if (Instance != null)
        {
            Instance.enabled = true;
            foreach (Unit_Charactor enemy in Instance.Enemys)
            {
                if(enemy != null)
                    enemy.Unpause();
            }
            foreach (Unit_Charactor player in Instance.Players)
            {
                if(player!=null)
                    player.Unpause();
            }
        }
    }
    /// <summary>
    /// 代表遊戲暫停
    /// </summary>
    public static void UnitPause()
    {
        // Mirror of UnitUnpause: disabling the component stops the per-tick Run calls, and each
        // unit is also told to pause.
        if (Instance != null)
        {
            Instance.enabled = false;
            foreach (Unit_Charactor enemy in Instance.Enemys)
            {
                if (enemy != null)
                    enemy.Pause();
            }
            foreach (Unit_Charactor player in Instance.Players)
            {
                if (player != null)
                    player.Pause();
            }
        }
    }

    /// <summary>
    /// 從陣列中取出離前線相對比較近的位置
    /// </summary>
    /// <param name="posList">陣列</param>
    /// <returns>離前線相對比較近的位置</returns>
    private GridPos Get_Forward_Pos(ref List<GridPos> posList)
    {
        // Row used as the tie-breaker: among positions in the same column, the one whose y is
        // nearest row 2 wins.
        int BaseRow = 2;
        // The sentinel starts at int.MaxValue, so the first real entry always replaces it. On an
        // empty list the sentinel itself is returned and nothing is removed. Example: from
        // {(1,4),(1,1),(3,2)}, x=1 is the smallest column; |4-2|=2 and |1-2|=1, so (1,1) is taken
        // out and returned. On an equal distance the earlier entry is kept.
        GridPos data = new GridPos(int.MaxValue, int.MaxValue);
        foreach (GridPos gp in posList)
        {
            if (gp.x < data.x)
                data = gp;
            else if (gp.x == data.x && Mathf.Abs(gp.y - BaseRow) < Mathf.Abs(data.y - BaseRow))
                data = gp;
        }
        // The chosen entry is removed from the caller's list, so repeated calls hand out
        // successive positions without repeats.
        posList.Remove(data);
        return data;
    }
    /// <summary>
    /// 從陣列中取出離後方相對比較近的位置
    /// </summary>
    /// <param name="posList">陣列</param>
    /// <returns>離後方相對比較近的位置</returns>
    private GridPos Get_Back_Pos(ref List<GridPos> posList)
    {
        int BaseRow = 2;
        // Same selection as Get_Forward_Pos but on the largest x; the int.MinValue sentinel lets
        // any real column win. From {(1,4),(3,0),(3,3)}, column 3 is the largest, |0-2|=2 and
        // |3-2|=1, so (3,3) is chosen.
        GridPos data = new GridPos(int.MinValue, int.MaxValue);
        foreach (GridPos gp in posList)
        {
            if (gp.x > data.x)
                data = gp;
            else if (gp.x == data.x && Mathf.Abs(gp.y - BaseRow) < Mathf.Abs(data.y - BaseRow))
                data = gp;
        }
        posList.Remove(data);
        return data;
    }

    /// <summary>
    /// <para>Get all Enemys</para>
    /// <para>List type to array</para>
    /// </summary>
    /// <returns>Enemy Unit list array</returns>
    public static Unit_Charactor[] GetEnemys()
    {
        // Returns a copy, so callers may keep or change the array without touching the manager's
        // list.
        if (_instance == null)
            return new Unit_Charactor[0];

        return _instance.Enemys.ToArray();
    }
    /// <summary>
    /// 取得指定ID怪物
    /// </summary>
    /// <param name="ID">指定ID</param>
    /// <returns>查詢結果(查無則回傳Null)</returns>
    public static Unit_Charactor GetEnemys(uint ID)
    {
        // Linear search that returns the first enemy with a matching ID; enemy IDs come from
        // AddEnemy as 10000 plus a running counter.
        if(_instance!=null)
        {
            foreach(Unit_Charactor u in _instance.Enemys)
            {
                if (u.ID == ID)
                    return u;
            }
        }
        return null;
    }
    /// <summary>
    /// 怪物數量
    /// </summary>
    public static int EnemyCount
    {
        get
        {
            if (_instance != null)
                return _instance.Enemys.Count;

            return 0;
        }
    }
    /// <summary>
    /// 取得離前線相對比較近的敵人位置
    /// </summary>
    /// <param name="getCount">取得人數</param>
    /// <returns>位置陣列</returns>
    public static Vector3[] GetNearestEnemysWorldPos(int getCount)
    {
        // A non-positive count gives null, not an empty array.
        if (getCount <= 0)
            return null;

        Vector3[] data = new Vector3[getCount];
        if (_instance != null && _instance.Enemys.Count > 0)
        {
            // Sorts the live Enemys list in place, largest x first, so this call also changes the
            // order that UnitRun and GetEnemys see afterwards. List.Sort is not stable, so enemies
            // with equal x may swap places.
            _instance.Enemys.Sort(sortWorldPosX);
            int count = 0;
            for(int i=0;i<_instance.Enemys.Count; i++)
            {
                data[count] = _instance.Enemys[i].WorldPos;
                count++;
                if (count >= getCount)
                    return data;
            }
            // When there are fewer enemies than requested, the remaining slots repeat the
            // front-most (largest x) position. With enemies at x=5 and x=3 and getCount=4, the
            // result is [5, 3, 5, 5]. With no instance or no enemies, every slot stays
            // Vector3.zero.
            for(int i=count; i<getCount; i++)
            {
                data[i] = _instance.Enemys[0].WorldPos;
            }
        }
        return data;
    }
    /// <summary>
    /// 取得所有離前線相對比較近的敵人位置
    /// </summary>
    /// <returns>位置陣列</returns>
    public static Vector3[] GetAllNearestEnemysWorldPos()
    {
        // Returns null when there is no instance or no enemies; otherwise the positions in
        // descending x order. Like the method above, it reorders the live Enemys list.
        Vector3[] data = null;
        if (_instance != null && _instance.Enemys.Count > 0)
        {
            data = new Vector3[_instance.Enemys.Count];
            _instance.Enemys.Sort(sortWorldPosX);
            int count = 0;
            for (int i = 0; i < _instance.Enemys.Count; i++)
            {
                data[count] = _instance.Enemys[i].WorldPos;
                count++;
            }
        }
        return data;
    }
    /// <summary>
    /// 取得所有敵人位置
    /// </summary>
    /// <returns>位置陣列</returns>
    public static Vector3[] GetAllEnemyWorldPos()
    {
        // Positions in the current list order, without sorting.
        Vector3[] data = null;
        if (_instance != null && _instance.Enemys.Count > 0)
        {
            data = new Vector3[_instance.Enemys.Count];
            for (int i = 0; i < _instance.Enemys.Count; i++)
            {
                data[i] = _instance.Enemys[i].WorldPos;
            }
        }
        else
        {
            // With no enemies the caller gets a one-element array holding Vector3.zero rather than
            // null or an empty array, so indexing [0] is always valid.
            data = new Vector3[1];
        }
        return data;
    }

    /// <summary>
    /// Sort 依照座標位置大小排列陣列
    /// <para>前方</para>
    /// <para>x大的排前面</para>
    /// </summary>
    /// <param name="a">單位a</param>
    /// <param name="b">單位b</param>
    /// <returns>排列順序的值</returns>
    public static int sortWorldPosX(Unit_Charactor a, Unit_Charactor b)
    {
        // Descending comparer: a negative result places a before b, so larger x comes first; equal
        // x returns 0.
        if (a.WorldPos.x > b.WorldPos.x)
            return -1;
        else if (a.WorldPos.x == b.WorldPos.x)
            return 0;
        else
            return 1;
    }
    /// <summary>
    /// Sort 依照座標位置大小排列陣列
    /// <para>z大的排前面</para>
    /// </summary>
    /// <param name="a">單位a</param>
    /// <param name="b">單位b</param>
    /// <returns>排列順序的值</returns>
    public static int sortWorldPosZ(Unit_Charactor a, Unit_Charactor b)
    {
        // Same descending rule on the entity's transform z, which is the value FixedUpdate uses to
        // rank RenderIndex.
        if (a.Entity.transform.position.z > b.Entity.transform.position.z)
            return -1;
        else if (a.Entity.transform.position.z == b.Entity.transform.position.z)
            return 0;
        else
            return 1;
    }

    /// <summary>
    /// Spawn-position rule for RandomEnemy.
    /// </summary>
    public enum UnitAppearMode
    {
        RandomEmpty,
        LeftRandom,
    }
    /// <summary>
    /// Returns null when RandomEmpty finds no usable cell or the mode is not handled.
    /// </summary>
    public UnitType RandomEnemy<UnitType>(UnitInfo enemyInfo, UnitAppearMode mode) where UnitType : ActionUnit, new()
    {
        switch (mode)
        {
            case UnitAppearMode.LeftRandom:
                // The enemy goes in column 0 on a random row. Random.Range with ints excludes its
                // maximum, so rows run from 0 to Rows - Size. With 8 rows and Size 2 that is
                // Range(0, 7), rows 0 to 6, so the two-row footprint ends at row 7 at most. This
                // path does not check whether the cells are free.
                return AddEnemy<UnitType>(enemyInfo, new GridPos(0, UnityEngine.Random.Range(0,Grid_Count_Rows- Mathf.Max(1,(int)enemyInfo.Size) + 1)));
            case UnitAppearMode.RandomEmpty:
                List<GridPos> posData = new List<GridPos>();
                posData = Get_EmptyGrid();
                // Keeps only empty cells where a 1×1 enemy footprint at that cell would stay
                // inside the grid and clear of player units. The test uses size 1 whatever
                // enemyInfo.Size is.
                posData.RemoveAll(gp =>
                {
                    return !Movable_OverLap(gp, 1, eGroup.Enemy, gp);
                });

                if (posData.Count > 0)
                {
                    return AddEnemy<UnitType>(enemyInfo, posData[UnityEngine.Random.Range(0, posData.Count)]);
                }
                break;
            default:
                break;
        }
        return null;
    }

    public UnitType AddEnemy<UnitType>(UnitInfo enemyInfo, GridPos pos) where UnitType : ActionUnit, new()
    {
        // IDs are 10000 plus the running counter, which is incremented only at the end of this
        // method, so consecutive spawns get 10000, 10001, and so on.
        UnitType enemyData = Generater.GenerateUnit<UnitType>(10000 + EnemyCountUp, enemyInfo, false);
        enemyData.Group = eGroup.Enemy;
        // The given x is treated as the footprint's right edge: base x = x - Size + 1, clamped at
        // 0. With x=5 and Size 3 the base becomes 3 (covering 3 to 5); with x=0 and Size 2 it
        // clamps to 0.
        pos.x = Mathf.Max(pos.x - enemyData.Size + 1, 0);
        // Cells are claimed as given, without an emptiness check, and BasePos must be set before
        // the world position is computed from it.
        UnitOccupy(enemyData, pos);
        enemyData.WorldPos = Get_GridWorldPos(pos, enemyData.Size);
        enemyData.RefreshEntity();
        enemyData.Direction = eDirection.Right;
        // Layer and half scale are applied only when the unit has a visual entity.
        if (enemyData.Entity != null)
        {
            NGUITools.SetLayer(enemyData.Entity, LAYER_UNIT);
            enemyData.Entity.transform.localScale *= 0.5f;
        }
        enemyData.EnterBattle();

        // Enemies go into both the logic list and the render list; Unit_Dead and Unit_Clear remove
        // them from both.
        Enemys.Add(enemyData);
        EnemysRender.Add(enemyData);
        EnemyCountUp++;

        return enemyData;
    }

    public void AddTower<UnitType>(UnitInfo unitInfo, Tower data, GridPos pos) where UnitType : TowerUnit, new()
    {
        // The tower's ID is the size of the player list at the time it is created, so it depends
        // on how many walls and towers already exist.
        UnitType unitData = Generater.GenerateUnit<UnitType>(Players.Count, unitInfo, false);
        unitData.Data = data;
        unitData.Group = eGroup.Player;
        // Same right-edge to base conversion as AddEnemy. Towers face left, target the closest
        // unit, and are added only to Players, so they take no part in the enemy render order.
        pos.x = Mathf.Max(pos.x - unitData.Size + 1, 0);
        UnitOccupy(unitData, pos);
        unitData.WorldPos = Get_GridWorldPos(pos, unitData.Size);
        unitData.RefreshEntity();
        unitData.Direction = eDirection.Left;
        unitData.TargetMode = eTargetMode.Closest;
        if (unitData.Entity != null)
            NGUITools.SetLayer(unitData.Entity, LAYER_WALL);
        Players.Add(unitData);
    }
    /// <summary>
    /// 新增牆壁
    /// </summary>
    /// <param name="gp">位置</param>
    /// <param name="ResistantRate">傷害減免</param>
    /// <param name="wallIndex">用來當顯示代號</param>
    public WallUnit AddWall(GridPos gp, float ResistantRate, int wallIndex)
    {
        // Only the single cell gp is checked. On an occupied cell the method logs a warning and
        // returns null without creating anything.
        if (!Get_IsGridEmpty(gp))
        {
            Debug.LogWarning("Add Wall On NonEmpty Position");
            return null;
        }

        // Walls are built directly instead of by the generator, and no world position or entity is
        // set here. Their hits are routed through OnWallHit, tagged with wallIndex.
        WallUnit wallUnit = new WallUnit();
        wallUnit.ResistantRate = ResistantRate;
        wallUnit.RegeisterOnHit(OnWallHit, wallIndex);
        Players.Add(wallUnit);
        UnitOccupy(wallUnit, gp);

        return wallUnit;
    }
    /// <summary>
    /// 清除所有牆
    /// </summary>
    public void RemoveAllWall()
    {
        // Iterates a snapshot in case DestroyWall removes the wall from Players while the loop
        // runs.
        foreach (var punit in Players.ToArray())
        {
            if (punit is WallUnit)
            {
                (punit as WallUnit).DestroyWall();
            }
        }
    }
    /// <summary>
    /// 當牆壁收到傷害
    /// </summary>
    /// <param name="dmg">傷害值</param>
    private void OnWallHit(int dmg)
    {
        // Relays a wall's damage to whatever display handler is registered through
        // RegeisterOnWallHit.
        if (wallOnHit != null)
            wallOnHit(dmg);
    }

    /// <summary>
    /// 註冊牆壁受傷時 顯示要做的動畫
    /// </summary>
    /// <param name="delOnHit">geter位置</param>
    public void RegeisterOnWallHit(Action<int> delOnHit)
    {
        // Removing before adding means that registering the same delegate twice still leaves it
        // invoked once. Every Regeister method in this class follows the same pattern.
        wallOnHit -= delOnHit;
        wallOnHit += delOnHit;
    }
    /// <summary>
    /// 取消牆壁受傷時 顯示要做的動畫
    /// </summary>
    /// <param name="delOnHit">geter位置</param>
    public void UnregeisterOnWallHit(Action<int> delOnHit)
    {
        wallOnHit -= delOnHit;
    }

    /// <summary>
    /// 取得空的地方
    /// </summary>
    /// <param name="iniMode">出現方式 (0 all / 1 left / 2 right)</param>
    /// <param name="size">敵人大小</param>
    /// <returns>可清出現的位置</returns>
    private List<GridPos> GetEmptyGrid(int iniMode, int size)
    {
        // iniMode 0 gives every empty cell, 1 the empty cells of the left column and 2 those of
        // the right column, with size passed on for the column searches. Any other value yields an
        // empty list.
        List<GridPos> data = new List<GridPos>();
        switch (iniMode)
        {
            case 0:
                data = BattleGridInfo.GetEmptyGrid();
                break;
            case 1:
                data = BattleGridInfo.GetEmptyGrid_LeftColumn(size);
                break;
            case 2:
                data = BattleGridInfo.GetEmptyGrid_RightColumn(size);
                break;
            default:
                break;
        }
        return data;
    }

    /// <summary>
    /// 移動指定單位到指定位置
    /// </summary>
    /// <param name="unit">指定單位</param>
    /// <param name="targetPos">指定位置</param>
    /// <returns>後否成功</returns>
    public static bool MoveUnit(Unit_Charactor unit, GridPos targetPos)
    {
        // Without a manager nothing moves, and false is returned.
        if (Instance == null)
            return false;

        if (Movable(unit, targetPos))
        {
            // The old cells are released before the new ones are claimed. For a size-2 unit moving
            // from (3,1) to (2,1), column 3 is in both footprints; doing it the other way round
            // would clear cells the unit has just taken.
            Instance.UnitLeft(unit);
            Instance.UnitOccupy(unit, targetPos);
            return true;
        }

        return false;
    }
    /// <summary>
    /// <para>檢查指定單位是否可移動到指定位置</para>
    /// <para>因為敵人會移動，座標有可能部分重疊，因此此function不再使用</para>
    /// </summary>
    /// <param name="unit">指定單位</param>
    /// <param name="targetpos">指定位置</param>
    /// <returns>否</returns>
    private static bool Movable_2(Unit_Charactor unit, GridPos targetpos)
    {
        // Older rule: every cell of the target footprint must be inside the grid and either empty
        // or held by the unit itself. Any cell out of bounds or owned by another unit fails.
        if(Instance == null || Instance.BattleGridInfo == null)
        {
            return false;
        }

        if(unit==null)
        {
            return false;
        }

        GridInfo data = Instance.BattleGridInfo;

        for (int i = 0; i < unit.Size; i++)
        {
            for (int j = 0; j < unit.Size; j++)
            {
                if (data.PosCheck(targetpos.x + i, targetpos.y + j))
                {
                    Unit_Charactor occupyUnit = data.Get_GridUnit(targetpos.x + i, targetpos.y + j);
                    if (occupyUnit != null && occupyUnit != unit)
                        return false;
                }
                else
                    return false;
            }
        }

        return true;
    }
    /// <summary>
    /// <para>檢查指定單位是否可移動到指定位置</para>
    /// <para>因為單位會移動，座標有可能部分重疊，故須使用Movable_OverLap</para>
    /// </summary>
    /// <param name="unit">指定單位</param>
    /// <param name="targetpos">指定位置</param>
    /// <returns>否</returns>
    public static bool Movable(Unit_Charactor unit, GridPos targetpos)
    {
        // The overlap-based check is the one the public API uses.
        return Movable_OverLap(unit, targetpos);
    }
    /// <summary>
    /// <para>檢查指定單位是否可移動到指定位置</para>
    /// </summary>
    /// <param name="unit">指定單位</param>
    /// <param name="targetpos">指定位置</param>
    /// <returns>否</returns>
    private static bool Movable_OverLap(Unit_Charactor unit, GridPos targetpos)
    {
        // A missing manager, a missing grid or a null unit all count as not movable.
        if (Instance == null || Instance.BattleGridInfo == null)
        {
            return false;
        }

        if(unit==null)
        {
            return false;
        }

        return Movable_OverLap(unit.BasePos, unit.Size, unit.Group, targetpos);
    }
    /// <summary>
    /// <para>檢查指定單位是否可移動到指定位置</para>
    /// </summary>
    /// <param name="basePos">單位基準點</param>
    /// <param name="uSize">單位大小</param>
    /// <param name="uGroup">單位陣營</param>
    /// <param name="targetpos">指定位置</param>
    /// <returns>否</returns>
    private static bool Movable_OverLap(GridPos basePos, int uSize, eGroup uGroup, GridPos targetpos)
    {
        if (Instance == null || Instance.BattleGridInfo == null)
        {
            return false;
        }

        GridInfo data = Instance.BattleGridInfo;

        // The footprint is a square, so checking its first and last corner is enough to keep all
        // of it inside the grid. A size-2 unit aimed at (5,7) must also have (6,8) in bounds.
        if (!data.PosCheck(targetpos) || !data.PosCheck(targetpos.x + uSize - 1, targetpos.y + uSize - 1))
        {
            return false;
        }

        // An enemy is checked against the player-side units, since Get_AllEnemyUnits(eGroup.Enemy)
        // returns Players. It fails if any player footprint overlaps either where it is now or
        // where it would go, so an enemy already overlapping a player cannot move anywhere.
        // Example: an enemy at (2,2) and a wall at (3,2), both size 1, blocks a move to (3,2).
        if (uGroup == eGroup.Enemy)
        {
            List<Unit_Charactor> enemyList = Get_AllEnemyUnits(uGroup);

            foreach (Unit_Charactor eu in enemyList)
            {
                if (eu != null)
                {
                    if (Is_GridGroup_Overlap(basePos, uSize, eu.BasePos, eu.Size))
                    {
                        return false;
                    }
                    if (Is_GridGroup_Overlap(targetpos, uSize, eu.BasePos, eu.Size))
                    {
                        return false;
                    }
                }
            }
        }
        else if (uGroup == eGroup.Player)
        {
            return true;
        }
        return true;
    }

    /// <summary>
    /// 離開陣地
    /// </summary>
    /// <param name="unit">原本持有陣地的單位</param>
    private void UnitLeft(Unit_Charactor unit)
    {
        // Clears every cell of the Size×Size square starting at BasePos; BasePos itself keeps its
        // old value.
        if (BattleGridInfo != null)
        {
            for (int i = 0; i < unit.Size; i++)
            {
                for (int j = 0; j < unit.Size; j++)
                {
                    BattleGridInfo.Left(unit.BasePos.x + i, unit.BasePos.y + j);
                }
            }
        }
    }
    /// <summary>
    /// 佔領陣地
    /// </summary>
    /// <param name="unit">欲佔領陣地的單位</param>
    private void UnitOccupy(Unit_Charactor unit, GridPos basePos)
    {
        // BasePos is updated even when no grid exists yet; in that case no cells are marked.
        unit.BasePos = basePos;
        if (BattleGridInfo != null)
        {
            for (int i = 0; i < unit.Size; i++)
            {
                for (int j = 0; j < unit.Size; j++)
                {
                    BattleGridInfo.Occupy(unit.BasePos.x + i, unit.BasePos.y + j, unit);
                }
            }
        }
    }

    /// <summary>
    /// 指定單位死亡
    /// </summary>
    /// <param name="unit">死亡單位</param>
    public static void Unit_Dead(Unit_Charactor unit)
    {
        // A null unit is ignored.
        if(unit==null)
        {
            return;
        }

        if (Instance != null)
        {
            // The cells are released first so that handlers of the events below see them as free.
            Instance.UnitLeft(unit);
            switch (unit.Group)
            {
                case eGroup.Player:
                    // The events fire only when the unit was actually in the list, so reporting
                    // the same death twice raises them once. The all-dead event comes before the
                    // per-unit event.
                    if (Instance.Players.Remove(unit))
                    {
                        if (Instance.Players.Count == 0)
                        {
                            Instance.AllDeadEvent(eGroup.Player);
                        }
                        Instance.UnitDeadEvent(eGroup.Player);
                    }
                    break;
                case eGroup.Enemy:
                    // Enemies also leave the render list, and a gold drop is raised at the death
                    // position after the other two events.
                    if (Instance.Enemys.Remove(unit))
                    {
                        Instance.EnemysRender.Remove(unit);
                        if (Instance.Enemys.Count == 0)
                        {
                            Instance.AllDeadEvent(eGroup.Enemy);
                        }
                        Instance.UnitDeadEvent(eGroup.Enemy);
                        Instance.UnitDeadDropGoldEvent(unit.WorldPos);
                    }
                    break;
            }
            // Recycle runs whether or not the unit was found in a list.
            Instance.Generater.Recycle(unit);
        }
        else if(unit!=null && unit.Entity!=null)
            Destroy(unit.Entity);
    }
    /// <summary>
    /// 單位受傷事件
    /// </summary>
    /// <param name="unit">受傷單位</param>
    /// <param name="value">傷害值</param>
    public static void Unit_Damaged(Unit_Charactor unit, int value)
    {
        // Nothing happens when there is no manager or no subscriber.
        if (Instance != null && Instance.unitDamagedDelegate != null)
        {
            Instance.unitDamagedDelegate(unit, value);
        }
    }
    private void AllDeadEvent(eGroup group)
    {
        // Invoked only from Unit_Dead, when Players or Enemys has just become empty.
        if (allDeadDelegate != null)
        {
            allDeadDelegate(group);
        }
    }
    public void RegeisterAllDeadEvent(Action<eGroup> allDeadDel)
    {
        // Same duplicate-proof subscription as the wall-hit registration.
        allDeadDelegate -= allDeadDel;
        allDeadDelegate += allDeadDel;
    }
    public void UnregeisterAllDeadEvent(Action<eGroup> allDeadDel)
    {
        allDeadDelegate -= allDeadDel;
    }

    public void UnitDeadEvent(eGroup group)
    {
        // Public, so outside code can raise it too; Unit_Dead calls it for each removed unit.
        if (unitDeadDelegate != null)
            unitDeadDelegate(group);
    }
    public void RegeisterUnitDeadEvent(Action<eGroup> unitDeadDel)
    {
        // Remove-then-add keeps a single subscription per delegate.
        unitDeadDelegate -= unitDeadDel;
        unitDeadDelegate += unitDeadDel;
    }
    public void UnregeisterUnitDeadEvent(Action<eGroup> unitDeadDel)
    {
        unitDeadDelegate -= unitDeadDel;
    }

    public void UnitDeadDropGoldEvent(Vector3 dropGoldPos)
    {
        // Fired only for enemy deaths, with the enemy's world position.
        if (unitDeadDropGoldDelegate != null)
            unitDeadDropGoldDelegate(dropGoldPos);
    }
    public void RegeisterUnitDropGoldEvent(Action<Vector3> unitDeadDropGoldDel)
    {
        // Remove-then-add keeps a single subscription per delegate.
        unitDeadDropGoldDelegate -= unitDeadDropGoldDel;
        unitDeadDropGoldDelegate += unitDeadDropGoldDel;
    }
    public void UnregeisterUnitDropGoldEvent(Action<Vector3> unitDeadDropGoldDel)
    {
        unitDeadDropGoldDelegate -= unitDeadDropGoldDel;
    }

    public void RegeisterOnUnitDamaged(Action<Unit_Charactor, int> delOnDamaged)
    {
        // Remove-then-add keeps a single subscription per delegate.
        unitDamagedDelegate -= delOnDamaged;
        unitDamagedDelegate += delOnDamaged;
    }
    public void UnregeisterOnUnitDamaged(Action<Unit_Charactor, int> delOnDamaged)
    {
        unitDamagedDelegate -= delOnDamaged;
    }

    /// <summary>
    /// 清除所有戰鬥單位
    /// </summary>
    private void Unit_Clear()
    {
        // Only enemies are cleared; player-side walls and towers stay in the list and on the grid.
        // No death events are raised. Nothing happens when the generator has not been created.
        if (Generater != null)
        {
            foreach (Unit_Charactor enemy in Enemys)
            {
                Generater.Recycle(enemy);
                // Frees the enemy's cells so that later spawns or moves are not blocked by units
                // that no longer exist.
                UnitLeft(enemy);
            }
            Enemys.Clear();
            EnemysRender.Clear();
            // Called after the loop, once every enemy has been handed back through Recycle.
            Generater.ClearGrave();
        }
    }
    /// <summary>
    /// 清除戰鬥單位
    /// </summary>
    public static void ClearUnit()
    {
        if (Instance != null)
        {
            // Static entry point that does nothing when no manager exists.
            Instance.Unit_Clear();
        }
    }

    /// <summary>
    /// 取得欄數
    /// </summary>
    public static int Get_GridCols()
    {
        if (Instance != null)
        {
            // BattleGridInfo is read without a null check, so this and the three size getters
            // below need IniGridInfo to have run.
            return Instance.BattleGridInfo.Cols;
        }
        return 0;
    }
    /// <summary>
    /// 取得列數
    /// </summary>
    public static int Get_GridRows()
    {
        if (Instance != null)
        {
            // Same precondition as Get_GridCols.
            return Instance.BattleGridInfo.Rows;
        }
        return 0;
    }
    /// <summary>
    /// 取得一格寬度
    /// </summary>
    public static float Get_GridWidth()
    {
        if(Instance!=null)
        {
            // Width of one cell as stored by GridInfo.
            return Instance.BattleGridInfo.GridSize.x;
        }
        return 0;
    }
    /// <summary>
    /// 取得一格高度
    /// </summary>
    public static float Get_GridHeight()
    {
        if (Instance != null)
        {
            // Height of one cell as stored by GridInfo.
            return Instance.BattleGridInfo.GridSize.y;
        }
        return 0;
    }
    /// <summary>
    /// 取得起始座標
    /// </summary>
    public static Vector3 Get_UnitGrid_StartPos()
    {
        // Returns Vector3.zero when the manager or its grid is missing.
        if (Instance != null && Instance.BattleGridInfo != null)
        {
            return Instance.BattleGridInfo.StartPoint;
        }
        return Vector3.zero;
    }
    /// <summary>
    /// 取得中心座標
    /// </summary>
    public static Vector3 Get_UnitGrid_CenterPos()
    {
        if (Instance != null && Instance.BattleGridInfo != null)
        {
            // Returns Vector3.zero when the manager or its grid is missing.
            return Instance.BattleGridInfo.CenterPoint;
        }
        return Vector3.zero;
    }
    /// <summary>
    /// 取得實際總長度
    /// </summary>
    public static Vector2 Get_UnitGrid_TotalSize()
    {
        if (Instance != null && Instance.BattleGridInfo != null)
        {
            // Total extent is cell count times cell size on each axis; for example, 6 columns of
            // width 0.5 give 3.
            return new Vector2(Instance.BattleGridInfo.Cols * Instance.BattleGridInfo.GridSize.x, Instance.BattleGridInfo.Rows * Instance.BattleGridInfo.GridSize.y);
        }
        return Vector2.zero;
    }

    /// <summary>
    /// 檢查指定範圍內格子都是空的
    /// </summary>
    /// <param name="targetpos">指定範圍</param>
    /// <param name="size">指定大小</param>
    /// <returns>是否</returns>
    public static bool Get_IsGridEmpty(GridPos targetpos, int size)
    {
        if (Instance == null || Instance.BattleGridInfo == null)
        {
            return false;
        }

        // Sizes below 1 are treated as 1. Unlike Movable_2, a cell held by any unit counts as
        // occupied, and a cell outside the grid makes the result false.
        size = Mathf.Max(1, size);

        GridInfo data = Instance.BattleGridInfo;

        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                if (data.PosCheck(targetpos.x + i, targetpos.y + j))
                {
                    Unit_Charactor occupyUnit = data.Get_GridUnit(targetpos.x + i, targetpos.y + j);
                    if (occupyUnit != null)
                        return false;
                }
                else
                    return false;
            }
        }

        return true;
    }
    /// <summary>
    /// 檢查指定位置是否為空格
    /// </summary>
    /// <param name="pos">指定位置</param>
    /// <returns>是否為空格</returns>
    public static bool Get_IsGridEmpty(GridPos pos)
    {
        if (Instance == null)
        {
            return false;
        }
        // Needs an initialized grid; only the manager's existence is checked.
        return Instance.BattleGridInfo.CheckEmpty(pos);
    }
    /// <summary>
    /// 取得單位之世界座標
    /// </summary>
    /// <param name="pos">指定位置</param>
    /// <returns>世界座標</returns>
    public static Vector3 Get_GridWorldPos(GridPos pos)
    {
        if (Instance == null)
        {
            return Vector3.zero;
        }
        // Forwarded to the grid, which does the cell-to-world conversion.
        return Instance.BattleGridInfo.Get_GridWorldPos(pos);
    }
    /// <summary>
    /// 取得格子之世界座標
    /// </summary>
    /// <param name="x">格字欄位基準點</param>
    /// <param name="y">格字列位基準點</param>
    /// <returns>格子中心點世界座標</returns>
    public static Vector3 Get_GridWorldPos(int x, int y)
    {
        if (Instance == null)
        {
            return Vector3.zero;
        }
        // Forwarded to the grid with the column and row given separately.
        return Instance.BattleGridInfo.Get_GridWorldPos(x, y);
    }
    /// <summary>
    /// 取得指定大小單位之世界座標
    /// </summary>
    /// <param name="pos">指定位置</param>
    /// <param name="GridGroupSize">指定大小</param>
    /// <returns>世界座標</returns>
    public static Vector3 Get_GridWorldPos(GridPos pos, int GridGroupSize)
    {
        if (Instance == null)
        {
            return Vector3.zero;
        }
        // Used with the unit's size when placing a unit, so that its position reflects the whole
        // footprint.
        return Instance.BattleGridInfo.Get_GridWorldPos(pos, GridGroupSize);
    }
    /// <summary>
    /// 取得空格座標
    /// </summary>
    /// <returns>戰場中空的格子</returns>
    public static List<GridPos> Get_EmptyGrid()
    {
        if(Instance == null)
        {
            return new List<GridPos>();
        }
        // Without a manager an empty list is returned, never null.
        return Instance.BattleGridInfo.GetEmptyGrid();
    }
    /// <summary>
    /// 取得自己位於格子範圍內，為空格的位置
    /// </summary>
    /// <param name="mode">搜尋範圍判定</param>
    /// <param name="pos">基準點</param>
    /// <param name="dir">搜尋主方向</param>
    /// <param name="range">搜尋範圍大小</param>
    /// <returns>位置陣列</returns>
    public static List<GridPos> Get_EmptyGrid(int mode, GridPos pos, eDirection dir, int range)
    {
        if (Instance == null)
        {
            return new List<GridPos>();
        }
        // Range search on empty cells, using the given mode, direction and range around pos.
        return Instance.BattleGridInfo.Get_RangeEmptyGrid(mode, pos, dir, range);
    }
    /// <summary>
    /// 取得指定格子範圍內，為空格的位置
    /// </summary>
    /// <param name="pos">指定格子</param>
    /// <returns>位置陣列</returns>
    public static List<GridPos> Get_SurroundEmptyGrid(GridPos pos)
    {
        if (Instance == null)
        {
            return new List<GridPos>();
        }
        // Mode 1 with range 1 in both directions gives the empty cells right around pos.
        return Instance.BattleGridInfo.Get_RangeEmptyGrid(1, pos, eDirection.Both, 1);
    }
    /// <summary>
    /// 取得指定格子範圍內，所有的位置
    /// </summary>
    /// <param name="pos">指定格子</param>
    /// <returns>位置陣列</returns>
    public static List<GridPos> Get_SurroundGrid(GridPos pos)
    {
        if (Instance == null)
        {
            return new List<GridPos>();
        }
        // Same neighbourhood as Get_SurroundEmptyGrid, but occupied cells are included.
        return Instance.BattleGridInfo.Get_RangeGridPos(1, pos, eDirection.Both, 1);
    }
    /// <summary>
    /// 取得指定範圍內的所有戰場格子位置
    /// </summary>
    /// <param name="mode">單位形狀</param>
    /// <param name="pos">中心點</param>
    /// <param name="dir">指向方向</param>
    /// <param name="range">攻擊範圍</param>
    /// <returns>位置陣列</returns>
    public static List<GridPos> Get_Grids(int mode, GridPos pos, eDirection dir, int range)
    {
        if (Instance == null)
        {
            return new List<GridPos>();
        }
        // Every grid position covered by the range shape, occupied or not.
        return Instance.BattleGridInfo.Get_RangeGridPos(mode, pos, dir, range);
    }

    private static bool CheckIsEnemy(eGroup selfGroup, eGroup targetGroup)
    {
        // Two groups are opponents exactly when they differ.
        return (selfGroup != targetGroup);
    }
    private static bool CheckIsFriend(eGroup selfGroup, eGroup targetGroup)
    {
        // Two groups are friends exactly when they are the same.
        return (selfGroup == targetGroup);
    }
    /// <summary>
    /// 取得目前所有敵方單位
    /// </summary>
    /// <param name="selfGroup">敵我陣營</param>
    /// <returns>敵方單位陣列</returns>
    public static List<Unit_Charactor> Get_AllEnemyUnits(eGroup selfGroup)
    {
        if (Instance == null)
        {
            return new List<Unit_Charactor>();
        }
        // Returns the manager's live list, not a copy: changing it changes the manager's state,
        // and a death during enumeration alters it. Player maps to Enemys, Enemy maps to Players,
        // and any other group gets a new empty list.
        switch (selfGroup)
        {
            case eGroup.Player:
                return Instance.Enemys;
            case eGroup.Enemy:
                return Instance.Players;
            default:
                return new List<Unit_Charactor>();
        }
    }
    /// <summary>
    /// 取得目前所有友方單位
    /// </summary>
    /// <param name="selfGroup">敵我陣營</param>
    /// <returns>友方單位陣列</returns>
    public static List<Unit_Charactor> Get_AllFriendUnits(eGroup selfGroup)
    {
        if (Instance == null)
        {
            return new List<Unit_Charactor>();
        }
        // Returns the caller's own side's live list, under the same sharing rules as
        // Get_AllEnemyUnits.
        switch (selfGroup)
        {
            case eGroup.Player:
                return Instance.Players;
            case eGroup.Enemy:
                return Instance.Enemys;
            default:
                return new List<Unit_Charactor>();
        }
    }
    /// <summary>
    /// 檢查指定模式下，格子是否有在範圍內
    /// </summary>
    /// <param name="mode">單位形狀</param>
    /// <param name="pos">中心點</param>
    /// <param name="dir">指向方向</param>
    /// <param name="rangeSize">攻擊範圍</param>
    /// <param name="targetPos">指定位置</param>
    /// <returns>指定位置是否在攻擊範圍內</returns>
    public static bool CheckInRange(int mode, GridPos pos, eDirection dir, int rangeSize, GridPos targetPos)
    {
        if (Instance == null)
        {
            return false;
        }
        // The grid decides whether targetPos falls inside the shape built from mode, dir and
        // rangeSize around pos.
        return Instance.BattleGridInfo.CheckInRange(mode, pos, dir, rangeSize, targetPos);
    }
    /// <summary>
    /// <para>檢查指定模式下，兩單位最接近的格子是否有在範圍內</para>
    /// </summary>
    /// <param name="mode">單位形狀</param>
    /// <param name="unit">指定單位</param>
    /// <param name="dir">指向方向</param>
    /// <param name="rangeSize">攻擊範圍</param>
    /// <param name="targetUnit">指定目標</param>
    /// <returns>指定目標是否在攻擊範圍內</returns>
    public static bool CheckInRange(int mode, Unit_Charactor unit, eDirection dir, int rangeSize, Unit_Charactor targetUnit)
    {
        if (unit == null || targetUnit == null)
        {
            return false;
        }
        // Large units are reduced to the pair of cells nearest each other, and the range shape is
        // centred on the attacker's nearest cell.
        GridPos gp = GridPos.Null, gp2 = GridPos.Null;
        if(Get_ClosestPos(unit, targetUnit, out gp, out gp2))
            return CheckInRange(mode, gp, dir, rangeSize, gp2);
        return false;
    }
    /// <summary>
    /// 取得指定Unit單位指定範圍內的所有指定敵我陣營的目標
    /// </summary>
    /// <param name="selfUnit">指定Unit單位</param>
    /// <param name="mode">單位形狀</param>
    /// <param name="dir">指向方向</param>
    /// <param name="range">攻擊範圍</param>
    /// <returns>所有目標Unit</returns>
    public static List<Unit_Charactor> Get_EnemyUnitsInRange(Unit_Charactor selfUnit, int mode, eDirection dir, int range)
    {
        if (Instance == null)
        {
            return new List<Unit_Charactor>();
        }
        // selfUnit.Group picks the opposing list; the result is a new list, so it is safe to
        // change.
        List<Unit_Charactor> targetList = Get_AllEnemyUnits(selfUnit.Group);

        return Get_UnitsInRange(selfUnit, targetList, mode, dir, range);
    }
    /// <summary>
    /// 取得指定Unit單位指定範圍內的所有指定敵我陣營的目標
    /// </summary>
    /// <param name="selfUnit">指定Unit單位</param>
    /// <param name="mode">單位形狀</param>
    /// <param name="dir">指向方向</param>
    /// <param name="range">攻擊範圍</param>
    /// <returns>所有目標Unit</returns>
    public static List<Unit_Charactor> Get_FriendUnitsInRange(Unit_Charactor selfUnit, int mode, eDirection dir, int range)
    {
        if (Instance == null)
        {
            return new List<Unit_Charactor>();
        }
        // Same as the method above, but over the caller's own side.
        List<Unit_Charactor> targetList = Get_AllFriendUnits(selfUnit.Group);

        return Get_UnitsInRange(selfUnit, targetList, mode, dir, range);
    }
    private static List<Unit_Charactor> Get_UnitsInRange(Unit_Charactor selfUnit, List<Unit_Charactor> targetList, int mode, eDirection dir, int range)
    {
        List<Unit_Charactor> data = new List<Unit_Charactor>();
        // Walks the live list that was passed in and collects the targets that pass the
        // footprint-aware range test.
        foreach (Unit_Charactor target in targetList)
        {
            if (CheckInRange(mode, selfUnit, dir, range, target))
            {
                data.Add(target);
            }
        }
        return data;
    }
    /// <summary>
    /// 取得指定位置，指定範圍內的所有指定敵我陣營的單位
    /// </summary>
    /// <param name="selfGroup">指定敵我陣營</param>
    /// <param name="centerPos">中心點</param>
    /// <param name="mode">單位形狀</param>
    /// <param name="dir">指向方向</param>
    /// <param name="areaSize">範圍大小</param>
    /// <returns>符合條件的單位陣列</returns>
    public static List<Unit_Charactor> Get_EnemyUnitsInArea(eGroup selfGroup, GridPos centerPos, int mode, eDirection dir, int areaSize)
    {
        if (Instance == null)
        {
            return new List<Unit_Charactor>();
        }
        // Unlike the InRange methods, the shape is centred on a fixed grid position instead of on
        // a unit.
        List<Unit_Charactor> targetList = Get_AllEnemyUnits(selfGroup);

        return Get_UnitsInArea(centerPos, targetList, mode, dir, areaSize);
    }
    /// <summary>
    /// 取得指定位置，指定範圍內的所有指定敵我陣營的單位
    /// </summary>
    /// <param name="selfGroup">指定敵我陣營</param>
    /// <param name="centerPos">中心點</param>
    /// <param name="mode">單位形狀</param>
    /// <param name="dir">指向方向</param>
    /// <param name="areaSize">範圍大小</param>
    /// <returns>符合條件的單位陣列</returns>
    public static List<Unit_Charactor> Get_FriendUnitsInArea(eGroup selfGroup, GridPos centerPos, int mode, eDirection dir, int areaSize)
    {
        if (Instance == null)
        {
            return new List<Unit_Charactor>();
        }
        // Same as Get_EnemyUnitsInArea, but over the caller's own side.
        List<Unit_Charactor> targetList = Get_AllFriendUnits(selfGroup);

        return Get_UnitsInArea(centerPos, targetList, mode, dir, areaSize);
    }
    private static List<Unit_Charactor> Get_UnitsInArea(GridPos centerPos, List<Unit_Charactor> targetList, int mode, eDirection dir, int range)
    {
        List<Unit_Charactor> data = new List<Unit_Charactor>();
        // Each target is judged by its cell nearest the area centre.
        foreach (Unit_Charactor target in targetList)
        {
            if (CheckInArea(mode, centerPos, dir, range, target))
            {
                data.Add(target);
            }
        }
        return data;
    }
    /// <summary>
    /// 檢查指定模式下，格子是否有在範圍內
    /// </summary>
    /// <param name="mode">單位形狀</param>
    /// <param name="pos">中心點</param>
    /// <param name="dir">指向方向</param>
    /// <param name="areaSize">範圍大小</param>
    /// <param name="targetPos">指定位置</param>
    /// <returns>指定位置是否在攻擊範圍內</returns>
    public static bool CheckInArea(int mode, GridPos pos, eDirection dir, int areaSize, GridPos targetPos)
    {
        if (Instance == null)
        {
            return false;
        }
        // Forwarded to the grid's area test.
        return Instance.BattleGridInfo.CheckInArea(mode, pos, dir, areaSize, targetPos);
    }
    public static bool CheckInArea(int mode, GridPos areaCenter, eDirection dir, int areaSize, Unit_Charactor targetUnit)
    {

        if (targetUnit == null)
        {
            return false;
        }

        // The centre is treated as a 1×1 footprint, so only the target's cell nearest to it is
        // tested.
        GridPos gp = GridPos.Null;
        if (Get_ClosestPos(areaCenter, targetUnit, out gp))
            return CheckInArea(mode, areaCenter, dir, areaSize, gp);

        return false;
    }
    /// <summary>
    /// <para>檢查指定單位是指定目標格子中最接近自己的位置</para>
    /// </summary>
    /// <param name="basePos">指定單位的位置</param>
    /// <param name="size">指定單位大小</param>
    /// <param name="targetBasePos">指定目標格子的位置</param>
    /// <param name="targetSize">指定目標格子大小</param>
    /// <param name="pos">指定單位中最接近目標格子的位置</param>
    /// <param name="targetPos">指定目標格子中最接近指定單位的位置</param>
    public static void Get_ClosestPos(GridPos basePos, int size, GridPos targetBasePos, int targetSize, out GridPos pos, out GridPos targetPos)
    {
        // Sizes below 1 are treated as 1.
        size = Mathf.Max(1, size);
        targetSize = Mathf.Max(1, targetSize);

        // Worked per axis from offset = self base - target base. When it is negative, self's
        // coordinate moves toward the target by at most size-1; when positive, the target's
        // coordinate moves toward self by at most targetSize-1; when zero, both stay at their
        // bases. Example: self (0,0) size 2, target (3,1) size 1 gives offset (-3,-1), so pos is
        // (1,1) and targetPos is (3,1).
        GridPos offsetpos = basePos - targetBasePos;

        pos = basePos;
        targetPos = targetBasePos;

        switch (Math.Sign(offsetpos.x))
        {
            case -1:
                pos.x = basePos.x + Mathf.Min(Mathf.Abs(offsetpos.x), size - 1);
                break;
            case 1:
                // Example of the positive branch: self (5,2) size 1 and target (2,0) size 2 give
                // offset (3,2); targetPos.x becomes 2+min(3,1)=3, and the y step below makes
                // targetPos (3,1).
                targetPos.x = targetBasePos.x + Mathf.Min(Mathf.Abs(offsetpos.x), targetSize - 1);
                break;
            default:
                break;
        }
        switch (Math.Sign(offsetpos.y))
        {
            case -1:
                pos.y = basePos.y + Mathf.Min(Mathf.Abs(offsetpos.y), size - 1);
                break;
            case 1:
                targetPos.y = targetBasePos.y + Mathf.Min(Mathf.Abs(offsetpos.y), targetSize - 1);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// <para>檢查指定單位是指定目標格子中最接近自己的位置</para>
    /// </summary>
    /// <param name="unit">指定單位</param>
    /// <param name="targetUnit">指定目標格子</param>
    /// <param name="pos">指定單位中最接近目標格子的位置</param>
    /// <param name="targetPos">指定目標格子中最接近指定單位的位置</param>
    /// <returns>指定目標格子是否存在</returns>
    public static bool Get_ClosestPos(Unit_Charactor unit, Unit_Charactor targetUnit, out GridPos pos, out GridPos targetPos)
    {
        if (unit == null || targetUnit == null)
        {
            // Both outputs are set to GridPos.Null so that the out parameters are always assigned.
            pos = GridPos.Null;
            targetPos = GridPos.Null;
            return false;
        }

        Get_ClosestPos(unit.BasePos, unit.Size, targetUnit.BasePos, targetUnit.Size, out pos, out targetPos);
        return true;
    }
    /// <summary>
    /// <para>檢查指定單位是指定目標格子中最接近自己的位置</para>
    /// </summary>
    /// <param name="basePos">指定單位的位置</param>
    /// <param name="targetUnit">指定目標格子</param>
    /// <param name="targetPos">指定目標格子中最接近指定單位的位置</param>
    /// <returns>指定目標格子是否存在</returns>
    public static bool Get_ClosestPos(GridPos basePos, Unit_Charactor targetUnit, out GridPos targetPos)
    {
        GridPos pos = GridPos.Null;

        if (targetUnit == null)
        {
            targetPos = GridPos.Null;
            return false;
        }

        // The single position basePos is treated as a footprint of size 1, and only the target's
        // nearest cell is passed back.
        Get_ClosestPos(basePos, 1, targetUnit.BasePos, targetUnit.Size, out pos, out targetPos);
        return true;
    }
    /// <summary>
    /// <para>判斷兩個格子是否有互相重疊</para>
    /// </summary>
    /// <param name="pos1">格子1</param>
    /// <param name="size1">格子1大小</param>
    /// <param name="pos2">格子2</param>
    /// <param name="size2">格子2大小</param>
    /// <returns>格子1是否與格子2互相重疊</returns>
    public static bool Is_GridGroup_Overlap(GridPos pos1, int size1, GridPos pos2, int size2)
    {
        GridPos offsetpos = pos1 - pos2;

        // Two squares overlap on an axis when -size1 < offset < size2. Example: (2,2) size 2
        // against (3,3) size 1 gives offset -1 on each axis, inside (-2,1), so they overlap; (1,1)
        // size 2 against (3,1) gives x offset -2, which is not greater than -2, so they do not.
        bool resultX = offsetpos.x > -size1 && offsetpos.x < size2;
        bool resultY = offsetpos.y > -size1 && offsetpos.y < size2;
        return resultX && resultY;
    }

    /// <summary>
    /// <para>依照最接近目標的位置，取得準備發動攻擊者可能的基準位置</para>
    /// </summary>
    /// <param name="closestPos">準備發動攻擊者最接近目標的位置</param>
    /// <param name="size">準備發動攻擊者的大小</param>
    /// <param name="targetBasePos">被攻擊者的位置</param>
    /// <returns>位置陣列</returns>
    public static List<GridPos> GetBaseposOfClosestPos(GridPos closestPos, int size, GridPos targetBasePos)
    {
        // Returns the shared buffer; see _accessGridPosList.
        _accessGridPosList.Clear();

        size = Mathf.Max(1, size);

        GridPos offsetpos = closestPos - targetBasePos;

        // A closest cell equal to the target's base gives no candidates.
        if (offsetpos.x == 0 && offsetpos.y == 0)
            return _accessGridPosList;

        GridPos gp = new GridPos();
        // On each axis where the cell lies before the target, the base is set so that the cell
        // becomes the footprint's far edge (closest - (size-1)); where it lies after, the base
        // starts at the cell itself.
        switch (Math.Sign(offsetpos.x))
        {
            case -1:
                gp.x = closestPos.x - (size - 1);
                break;
            case 1:
                gp.x = closestPos.x;
                break;
            default:
                break;
        }
        switch (Math.Sign(offsetpos.y))
        {
            case -1:
                gp.y = closestPos.y - (size - 1);
                break;
            case 1:
                gp.y = closestPos.y;
                break;
            default:
                break;
        }

        // When the cell is level with the target's base on x, every base that still contains the
        // cell on that axis is listed. Example: size 2, closest (4,2), target (4,5) gives offset
        // (0,-3) and gp.y=1, so the list is (3,1) then (4,1).
        if (offsetpos.x == 0)
        {
            for (int i = -(size - 1); i <= 0; i++)
            {
                gp.x = closestPos.x + i;
                _accessGridPosList.Add(gp);
            }
        }
        else if (offsetpos.y == 0)
        {
            for (int i = -(size - 1); i <= 0; i++)
            {
                gp.y = closestPos.y + i;
                _accessGridPosList.Add(gp);
            }
        }
        else
        {
            // On a diagonal offset both axes are fixed, so exactly one base is returned.
            _accessGridPosList.Add(gp);
        }

        return _accessGridPosList;
    }
    /// <summary>
    /// <para>找尋移動後不會重疊在其他單位上的格子位置</para>
    /// </summary>
    /// <param name="self">指定單位</param>
    /// <returns>位置陣列</returns>
    public static List<GridPos> Get_MovablePos_InRange(Unit_Charactor self, eDirection direction, int RangeMode, int RangeSize)
    {
        // Returns the shared buffer; see _accessGridPosList.
        _accessGridPosList.Clear();

        // Candidates are the grid positions in the range shape around the unit's own base, kept
        // only when Movable accepts them for this unit.
        foreach (GridPos gp in Get_Grids(RangeMode, self.BasePos, direction, RangeSize))
        {
            if (Movable(self, gp))
            {
                _accessGridPosList.Add(gp);
            }
        }

        return _accessGridPosList;
    }
    /// <summary>
    /// <para>找尋移動後不會早其他單位上的格子位置</para>
    /// </summary>
    /// <param name="self">指定單位</param>
    /// <returns>位置陣列</returns>
    public static List<GridPos> Get_MovablePos_Around_TargetPos(Unit_Charactor self, GridPos targetPos, int RangeMode, int RangeSize)
    {
        // Returns a new list on every call, which the deferred LINQ chain in
        // Get_MovablePos_AroundTarget_InAttackRange depends on.
        List<GridPos> data = new List<GridPos>();
        foreach (GridPos gp in Get_Grids(RangeMode, targetPos, eDirection.Both, RangeSize))
        {
            if (Movable(self, gp))
            {
                data.Add(gp);
            }
        }
        return data;
    }
    /// <summary>
    /// 要攻擊某下位置存在敵人，且攻擊範圍可以攻擊到目標的隨機可待機位
    /// </summary>
    /// <param name="self">自已</param>
    /// <param name="target">指定目標</param>
    /// <param name="RangeMode">判定攻擊範圍的模式</param>
    /// <param name="RangeSize">判定攻擊範圍的大小</param>
    /// <returns>位置陣列</returns>
    public static List<GridPos> Get_MovablePos_AroundTarget_InAttackRange(Unit_Charactor self, Unit_Charactor target, int RangeMode, int RangeSize)
    {
        if (self == null || target == null)
        {
            return new List<GridPos>();
        }

        // Forwards with the target's base and size; a null self or target gives an empty list.
        return Get_MovablePos_AroundTarget_InAttackRange(self, target.BasePos, target.Size, RangeMode, RangeSize);
    }
    /// <summary>
    /// 要攻擊某下位置存在敵人，且攻擊範圍可以攻擊到目標的隨機可待機位
    /// </summary>
    /// <param name="self">自已</param>
    /// <param name="targetPos">指定目標位置</param>
    /// <param name="targetSize">指定目標大小</param>
    /// <param name="RangeMode">判定攻擊範圍的模式</param>
    /// <param name="RangeSize">判定攻擊範圍的大小</param>
    /// <returns>位置陣列</returns>
    public static List<GridPos> Get_MovablePos_AroundTarget_InAttackRange(Unit_Charactor self, GridPos targetPos, int targetSize, int RangeMode, int RangeSize)
    {
        if (Instance == null)
        {
            return new List<GridPos>();
        }

        // Shifting the target base back by self.Size-1 and widening by self.Size-1 gives the
        // square of every base at which self would overlap the target. Example: self size 2 and
        // target (4,3) size 2 give start (3,2) and size 3, so bases with x from 3 to 5 and y from
        // 2 to 4.
        GridPos truetargetPos = new GridPos(targetPos.x - (self.Size - 1), targetPos.y - (self.Size - 1));

        int size = self.Size + targetSize - 1;


        GridPos[,] offsetPos = new GridPos[size, size];
        IEnumerable<GridPos> data = new List<GridPos>();

        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                offsetPos[i, j] = new GridPos(truetargetPos.x + i, truetargetPos.y + j);
                // Only the ring of that square is used as the centre of the range search; the
                // inner cells would only add positions that are already covered or removed.
                if (i == 0 || j == 0 || i == size - 1 || j == size - 1)
                {
                    // Union and Except are deferred, so these lists are only read in the final
                    // loop and duplicates are dropped then. This works because each call returns a
                    // new list that nothing else changes.
                    data = data.Union(Get_MovablePos_Around_TargetPos(self, offsetPos[i, j], RangeMode, RangeSize));
                }
            }
        }
        //exclude中間的點
        data = data.Except(offsetPos.Cast<GridPos>());

        List<GridPos> posData = new List<GridPos>();
        foreach (GridPos gp in data)
        {
            // Each surviving position is checked with Movable again before being returned.
            if (Movable(self, gp))
            {
                posData.Add(gp);
            }
        }
        return posData;
    }

    private void Awake()
    {
        // A second manager removes only this component and keeps the first one as Instance.
        if (Instance != null)
        {
            DestroyImmediate(this);
            return;
        }
        Instance = this;

        // The generator exists from Awake on, so PreInstantiate and the Add methods may be called
        // before IniGridInfo; cell marking, however, needs the grid.
        Generater = new UnitGenerater();

        EnemyCountUp = 0;
    }

    public void IniGridInfo()
    {
        // Builds a new grid object from the serialized fields. Calling it again replaces the grid,
        // and cells marked on the old one are not carried over, while units keep their BasePos.
        BattleGridInfo = new GridInfo(Grid_Width, Grid_Height, Grid_Count_Cols, Grid_Count_Rows);
        BattleGridInfo.StartPoint = GridStartPosition;
    }
    public void IniGridInfo(Vector3 StartPoint, float gridWidth,float gridHeight, int columns, int rows)
    {
        // Overwrites the serialized settings and then rebuilds through the parameterless overload,
        // so both paths produce the grid the same way.
        Grid_Width = gridWidth;
        Grid_Height = gridHeight;
        Grid_Count_Cols = columns;
        Grid_Count_Rows = rows;

        GridStartPosition = StartPoint;

        IniGridInfo();
    }

    private void OnDestroy()
    {
        // Only the registered instance clears the static reference, so destroying a duplicate does
        // not drop the real manager.
        if (Instance == this)
            Instance = null;

        // Recycles remaining enemies and clears the generator's grave. Player-side units are not
        // recycled here.
        Unit_Clear();
        hudManager = null;
        AnimationInfo.ClearData();
    }

    public void PreInstantiate(string ModelName, int numbers)
    {
        // Creates models ahead of time through the generator; it needs Awake to have run.
        Generater.PreInstantiate(ModelName, numbers);
    }
}
