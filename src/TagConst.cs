/*
 * Collects Unity tag strings for party and tower UI objects, most equal to their constant names.
 * The numbered team pet slots, sort buttons and tower objects are also listed in order, so an
 * index picks one.
 */
using UnityEngine;
using System.Collections.Generic;

public class TagConst
{
    public const string UI_Party_PetItemRoot = "UI_Party_PetItemRoot";
    public const string UI_Party_PetItem = "UI_Party_PetItem";
    public const string UI_Party_TeamPet1 = "UI_Party_TeamPet1";
    public const string UI_Party_TeamPet2 = "UI_Party_TeamPet2";
    public const string UI_Party_TeamPet3 = "UI_Party_TeamPet3";
    public const string UI_Party_TeamPet4 = "UI_Party_TeamPet4";

    /// <summary>
    /// Index 0 is TeamPet1, so slot n sits at index n - 1.
    /// </summary>
    public static readonly List<string> UI_Party_TeamPets = new List<string>()
    {
        UI_Party_TeamPet1,
        UI_Party_TeamPet2,
        UI_Party_TeamPet3,
        UI_Party_TeamPet4,
    };

    public const string UI_Party_SortByElement = "UI_Party_SortByElement";
    public const string UI_Party_SortByLevel = "UI_Party_SortByLevel";
    public const string UI_Party_SortByRare = "UI_Party_SortByRare";
    public const string UI_Party_SortByAtk = "UI_Party_SortByAtk";
    /// <summary>
    /// The constant name uses a lowercase b in Sortby, but its value is spelled SortByGet.
    /// </summary>
    public const string UI_Party_SortbyGet = "UI_Party_SortByGet";

    /// <summary>
    /// Five entries, in the order Element, Level, Rare, Atk, Get.
    /// </summary>
    public static readonly List<string> UI_Party_SortBtns = new List<string>()
    {
        UI_Party_SortByElement,
        UI_Party_SortByLevel,
        UI_Party_SortByRare,
        UI_Party_SortByAtk,
        UI_Party_SortbyGet,
    };

    public const string UI_Tower_Obj1 = "UI_Tower_Obj1";
    public const string UI_Tower_Obj2 = "UI_Tower_Obj2";
    public const string UI_Tower_Obj3 = "UI_Tower_Obj3";
    public const string UI_Tower_Obj4 = "UI_Tower_Obj4";

    /// <summary>
    /// Tower object n sits at index n - 1.
    /// </summary>
    public static readonly List<string> UI_Tower_Objs = new List<string>()
    {
        UI_Tower_Obj1,
        UI_Tower_Obj2,
        UI_Tower_Obj3,
        UI_Tower_Obj4,
    };
}
