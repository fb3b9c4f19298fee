/*
 * Checks three battle rules: cell occupancy, world positions and attack ranges on a bare GridInfo;
 * an enemy's damage, death and delayed removal through UnitManager; and combo counting and its
 * lapse on the battle HUD's board. The last two tests call NewWorld first, then register a scene
 * builder and load it before using singletons such as UnitManager.Instance. Time is advanced with
 * Host.Run and Host.RunUntil, and the combo test measures its intervals with Time.time.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The rules of the battle's own classes: the grid, a unit's damage and death, the board's combos.
public class BattleRuleTests
{
    static void NewWorld()
    {
        // A random folder under the temp path gives each test its own empty world, so no state
        // carries over from an earlier test.
        Host.Reset(Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName()));
        Host.Log = TextWriter.Null;
    }

    [Fact]
    public void GridCellsHoldOneUnitAndRangesKeepTheirShape()
    {
        GridInfo grid = new GridInfo(1f, 1f, 15, 4);
        grid.StartPoint = new Vector3(-4.5f, 3f, 10f);
        Unit_Charactor wall = new Unit_Charactor();
        grid.Occupy(4, 1, wall);
        Assert.Same(wall, grid.Get_GridUnit(4, 1));
        Assert.False(grid.CheckEmpty(new GridPos(4, 1)));
        // Column 15 lies outside a 15-column grid (0 to 14), and an out-of-range cell is reported
        // as not empty.
        Assert.False(grid.CheckEmpty(new GridPos(15, 1)));
        // The expected point is the cell's centre: -4.5 + 4.5 = 0 across, and 3 - 1.5 = 1.5 down.
        Assert.Equal(new Vector3(0f, 1.5f, 10f), grid.Get_GridWorldPos(new GridPos(4, 1)));

        // A unit of size 2 enters the left column where its whole block is inside and free.
        grid.Occupy(1, 2, wall);
        Assert.Equal(new[] { new GridPos(0, 0) }, grid.GetEmptyGrid_LeftColumn(2));
        // Freeing the wall's cell makes rows 1 and 2 valid again. Row 3 stays out because a size-2
        // block there would run past the fourth row.
        grid.Left(1, 2);
        Assert.Equal(new[] { new GridPos(0, 0), new GridPos(0, 1), new GridPos(0, 2) }, grid.GetEmptyGrid_LeftColumn(2));

        // An enemy's attack (mode 3, range 1, facing right) reaches the cell ahead in its row only.
        GridPos enemy = new GridPos(3, 1);
        Assert.True(grid.CheckInRange(3, enemy, eDirection.Right, 1, new GridPos(4, 1)));
        Assert.False(grid.CheckInRange(3, enemy, eDirection.Right, 1, new GridPos(2, 1)));
        Assert.False(grid.CheckInRange(3, enemy, eDirection.Right, 1, new GridPos(4, 2)));
        Assert.False(grid.CheckInRange(3, enemy, eDirection.Right, 1, new GridPos(5, 1)));
        // Mode 1 with both directions also reaches the diagonal neighbour. Mode 255 reaches even a
        // far corner cell.
        Assert.True(grid.CheckInRange(1, enemy, eDirection.Both, 1, new GridPos(4, 2)));
        Assert.True(grid.CheckInRange(255, enemy, eDirection.Right, 1, new GridPos(0, 3)));
        // The range includes the attacker's own cell, so range 1 in both directions gives three
        // cells.
        Assert.Equal(new[] { new GridPos(2, 1), new GridPos(3, 1), new GridPos(4, 1) }, grid.Get_RangeGridPos(3, enemy, eDirection.Both, 1));
    }

    [Fact]
    public void AnEnemyDamagedToDeathLeavesTheFieldAndRaisesAllDeadAndUnitDead()
    {
        NewWorld();
        Host.RegisterScene("Field", () => new GameObject("UnitManager").AddComponent<UnitManager>());
        Host.LoadFirstScene();
        UnitManager units = UnitManager.Instance;
        units.IniGridInfo(new Vector3(-4.5f, 3f, 10f), 1f, 1f, 15, 4);
        units.AddWall(new GridPos(4, 0), 1f, 0);
        List<string> events = new List<string>();
        units.RegeisterAllDeadEvent(group => events.Add("all dead " + group));
        units.RegeisterUnitDeadEvent(group => events.Add("dead " + group));
        UnitInfo slime = new UnitInfo { MaxHP = 50, AttackMode = 3, AttackRange = 1, MoveSpeed = 0.5f, prefabName = "enemy_slime" };
        NPCUnit enemy = units.RandomEnemy<NPCUnit>(slime, UnitManager.UnitAppearMode.LeftRandom);

        enemy.Damaged(new DamageInfo { value = 30 });
        Assert.Equal(20, enemy.Life);
        // The second hit would leave -10, but Life is clamped at 0.
        enemy.Damaged(new DamageInfo { value = 30 });
        Assert.Equal(0, enemy.Life);
        Assert.False(enemy.IsAlive);
        // At 0.4 s the enemy is still inside its death delay, so no event has fired and it still
        // counts.
        Host.Run(0.4f);
        Assert.Empty(events);
        Assert.Equal(1, UnitManager.EnemyCount);

        // The body lies DeadDelay (0.5 s), then leaves its cell.
        Host.Run(0.2f);
        // Both handlers are called with the same group. The all-dead handler fires before the
        // unit-dead one.
        Assert.Equal(new[] { "all dead Enemy", "dead Enemy" }, events);
        Assert.Equal(0, UnitManager.EnemyCount);
        Assert.True(UnitManager.Get_IsGridEmpty(enemy.BasePos));
    }

    [Fact]
    public void MatchesCountAsCombosOnceTheBattleStartsAndTheComboLapsesAfterItsInterval()
    {
        NewWorld();
        GameObject root = null;
        Host.RegisterScene("Board", () =>
        {
            root = new GameObject("UI Root");
            // The scale makes the UIRoot's manualHeight span two world units.
            root.transform.localScale = Vector3.one * (2f / root.AddComponent<UIRoot>().manualHeight);
            new GameObject("EventMask").tag = "EventMask";
            new GameObject("FerverMask").tag = "FerverMask";
        });
        Battle.Register();
        Host.LoadFirstScene();
        ClickBattleUI hud = (ClickBattleUI)Object.Instantiate(Resources.Load("Prefabs/BattleScene/ClickBattleHUD", typeof(ClickBattleUI)));
        hud.transform.parent = root.transform;
        hud.transform.localScale = Vector3.one;
        CubeController board = hud._cubeController;
        List<int> combos = new List<int>();
        float lastCombo = 0f;
        float fadeOut = 0f;
        board.ComboCountUpdate += attack =>
        {
            int combo, cubes;
            eElementCubeType type;
            attack.Get(out combo, out type, out cubes);
            combos.Add(combo);
            lastCombo = Time.time;
        };
        board.OnComboFadeOut += () => fadeOut = Time.time;

        board.Initialize();
        board.PreBattleStart();
        // Six seconds after PreBattleStart without BattleStart, matches still yield no combo
        // updates.
        Host.Run(6f);
        Assert.Empty(combos);

        board.BattleStart();
        // Auto-play steps only while the count is below 3, so no further matches are fed once
        // three combos are reached. The limit is 60 s of run time.
        Assert.True(Host.RunUntil(() =>
        {
            if (board.ComboCount < 3)
            {
                board.AutoPlayPerStep();
            }
            return combos.Count >= 3;
        }, 60f));
        Assert.Equal(new[] { 1, 2, 3 }, combos.GetRange(0, 3));

        Assert.True(Host.RunUntil(() => fadeOut > 0f, 60f));
        Assert.Equal(0, board.ComboCount);
        // The fade-out comes one ComboCountIntervalTime after the last combo, within 0.05 s either
        // way.
        Assert.InRange(fadeOut - lastCombo, BattleConst.ComboCountIntervalTime - 0.05f, BattleConst.ComboCountIntervalTime + 0.05f);
    }
}
