/// <summary>
/// Game rules that several screens and the battle share.
/// </summary>
public static class GameConst
{
    /// <summary>
    /// Level cap of a pet: the cap of its rarity plus 5 levels per enhancement.
    /// </summary>
    public static int GetMaxLv(byte rare, ushort enhanced)
    {
        return DataTableManager.GetPetRareData(rare).MaxLevel + enhanced * 5;
    }
}
