/*
 * Links a user's item record to its ItemData row, which is looked up each time item_id is
 * assigned.
 */
using System;

public class Item
{
    public Int32 user_item_id { get; set; }
    public int item_id
    { 
        get{ return _ItemInfo.ID; }
        // Values above 65535 are truncated by the UInt16 cast. The getter reads from this
        // looked-up row, so item_id must be assigned before it is read.
        set{ _ItemInfo = DataTableManager.GetItemData((UInt16)value); }
    }
    public Int32 user_item_num { get; set; }

    ItemData _ItemInfo { get; set; }
    public ItemData ItemInfo { get { return _ItemInfo; } }
}
