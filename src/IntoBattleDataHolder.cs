/*
 * Static holder for the tower selection and level ID carried into a battle. AddTower skips a tower
 * already listed, comparing by reference because TowerData has no equality override.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public static class IntoBattleDataHolder 
{
    static List<TowerData> _towers = new List<TowerData>(); 
    /// <summary>
    /// Returns the live list, so changes made by callers alter the shared selection.
    /// </summary>
    public static List<TowerData> SelectedTowers
    {
        get { return _towers; }
    }

    public static void AddTower(TowerData tower)
    {
        if (!_towers.Contains(tower))
        {
            _towers.Add(tower);
        }
    }

    public static void RemoveTower(TowerData tower)
    {
        _towers.Remove(tower);
    }

    public static UInt16 LevelID { get; set; }
}
