/*
 * Plain row of the item table, looked up by ID through DataTableManager.GetItemData.
 */
using System;

public class ItemData
{
    public UInt16 ID;
    public UInt16 ItemName;
    public string ItemTextureName;
    public UInt16 ItemInfo;
    public byte ItemType;
    public byte ItemClassify;
    public byte CastEffect;
    public UInt32 SellValue;
}
