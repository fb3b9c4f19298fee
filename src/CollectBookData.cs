/// <summary>
/// Row of the collection book table, keyed by collection_book_id when DataTableManager loads it. It
/// holds page name and description values, a reward string and six pet ID slots.
/// </summary>
public class CollectBookData
{
    public ushort collection_book_id;
    public ushort collection_page_name;
    public string collection_book_reward;
    public ushort collection_page_desc;
    public CollectBookData() {
    }
    public ushort collection_pet_id_1{  get; set;   }
    public ushort collection_pet_id_2 {  get; set;   }
    public ushort collection_pet_id_3 {  get; set;   }
    public ushort collection_pet_id_4{  get; set;}
    public ushort collection_pet_id_5{  get; set;   }
    public ushort collection_pet_id_6 {  get; set;   }
}
