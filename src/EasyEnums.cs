/// <summary>
/// Declares small UI option sets: sort direction, nine screen anchor positions, pet sort modes,
/// byte-backed pet elements, party drag sources and horizontal scroll sides.
/// </summary>
public enum SortingDirection 
{ 
    Inc = 0, 
    Dec = 1
}

public enum ScreenPosition
{
    UpperLeft,
    UpperMiddle,
    UpperRight,
    Left,
    Middle,
    Right,
    LowerLeft,
    LowerMiddle,
    LowerRight
}

public enum PetItemSortMode
{
    ByElement = 0,
    ByLevel = 1,
    ByRare = 2,
    ByAtk = 3,
    ByGet = 4,
}

public enum PetElementType : byte
{
    Earth = 0,
    Water = 1,
    Fire = 2,
    Wind = 3,
}

public enum PartyDragSource
{
    Item = 0,
    Team = 1
}

public enum HorizontalScrollOption
{
    Left = 0,
    Right = 1
}
