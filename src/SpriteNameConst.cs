/*
 * Holds sprite name strings for element icons, element-colored character frames and their backs,
 * sort buttons and arrows. Each element set is also grouped into a list in the same Earth, Water,
 * Fire, Wind order, so one index selects the same element in every list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteNameConst
{
    /// <summary>
    /// The element colors run Earth yellow, Water blue, Fire red, Wind green, and the same mapping
    /// repeats in every element set below.
    /// </summary>
    public const string Element_Earth = "icon_yellow";
    public const string Element_Water = "icon_blue";
    public const string Element_Fire = "icon_red";
    public const string Element_Wind = "icon_green";

    public const string Element_Party_Book_Earth = "ui_party_book_yellow";
    public const string Element_Party_Book_Water = "ui_party_book_blue";
    public const string Element_Party_Book_Fire = "ui_party_book_red";
    public const string Element_Party_Book_Wind = "ui_party_book_green";

    /// <summary>
    /// Frames come in pairs: names ending in _a are the frame, and names ending in _b, in the Back
    /// constants, are its back. Low and High differ only by the low segment.
    /// </summary>
    public const string ElementFrameLow_Earth = "ui_charactor_low_yellow_a";
    public const string ElementFrameLow_Water = "ui_charactor_low_blue_a";
    public const string ElementFrameLow_Fire = "ui_charactor_low_red_a";
    public const string ElementFrameLow_Wind = "ui_charactor_low_green_a";

    public const string ElementFrameLowBack_Earth = "ui_charactor_low_yellow_b";
    public const string ElementFrameLowBack_Water = "ui_charactor_low_blue_b";
    public const string ElementFrameLowBack_Fire = "ui_charactor_low_red_b";
    public const string ElementFrameLowBack_Wind = "ui_charactor_low_green_b";

    public const string ElementFrameHigh_Earth = "ui_charactor_yellow_a";
    public const string ElementFrameHigh_Water = "ui_charactor_blue_a";
    public const string ElementFrameHigh_Fire = "ui_charactor_red_a";
    public const string ElementFrameHigh_Wind = "ui_charactor_green_a";

    public const string ElementFrameHighBack_Earth = "ui_charactor_yellow_b";
    public const string ElementFrameHighBack_Water = "ui_charactor_blue_b";
    public const string ElementFrameHighBack_Fire = "ui_charactor_red_b";
    public const string ElementFrameHighBack_Wind = "ui_charactor_green_b";

    /// <summary>
    /// Four of these constants share the value ALL, so comparing them against one another cannot
    /// tell them apart. Only PetHeadIcon differs.
    /// </summary>
    public const string PetShowAllIcon = "ALL";
    public const string PetHeadIcon = "HEAD";
    public const string TeamPetSprite = "ALL";
    public const string DragSprite = "ALL";
    public const string PetItemIcon = "ALL";

    /// <summary>
    /// Sort buttons show red when selected and yellow when not.
    /// </summary>
    public const string SelectedSort = "buttonRed";
    public const string UnselectedSort = "buttonYellow";

    public const string ArrowBase = "arrowBase";
    public const string ArrowUp = "arrowUP";
    public const string ArrowDown = "arrowDown";

    public const string SortByRare = "icon_rare";
    public const string SortByAtk = "ui_party_icon_atk";
    public const string SortByLevel = "ui_party_icon_lv";
    public const string SortByTime = "ui_party_icon_all";

    /// <summary>
    /// Index 0 is Earth and index 3 is Wind. For example, index 2 gives icon_red here and
    /// ui_charactor_red_a in ElementsFrameHigh. The lists are readonly only as references: their
    /// items can still be changed, and every user would see that change.
    /// </summary>
    public static readonly List<string> Elements = new List<string>()
    {
        Element_Earth,
        Element_Water,
        Element_Fire,
        Element_Wind,
    }; 

    public static readonly List<string> ElementsPartyBook = new List<string>()
    {
        Element_Party_Book_Earth,
        Element_Party_Book_Water,
        Element_Party_Book_Fire,
        Element_Party_Book_Wind,
    };

    public static readonly List<string> ElementsFrameLow = new List<string>()
    {
        ElementFrameLow_Earth,
        ElementFrameLow_Water,
        ElementFrameLow_Fire,
        ElementFrameLow_Wind,
    };

    public static readonly List<string> ElementsFrameLowBack = new List<string>()
    {
        ElementFrameLowBack_Earth,
        ElementFrameLowBack_Water,
        ElementFrameLowBack_Fire,
        ElementFrameLowBack_Wind,
    };

    public static readonly List<string> ElementsFrameHigh = new List<string>()
    {
        ElementFrameHigh_Earth,
        ElementFrameHigh_Water,
        ElementFrameHigh_Fire,
        ElementFrameHigh_Wind,
    };

    public static readonly List<string> ElementsFrameHighBack = new List<string>()
    {
        ElementFrameHighBack_Earth,
        ElementFrameHighBack_Water,
        ElementFrameHighBack_Fire,
        ElementFrameHighBack_Wind,
    };

    /// <summary>
    /// Has no element entry, and its order differs from TagConst.UI_Party_SortBtns, so the two
    /// lists are not index-aligned.
    /// </summary>
    public static readonly List<string> SortIcon = new List<string>()
    {
        SortByRare,
        SortByAtk,
        SortByLevel,
        SortByTime,
    };
}
