/*
 * Gathers what one battle needs: the party's pets and their ability IDs, an optional friend with
 * its pet table row, the stage row and its name, and the items taken in. The constructor reads the
 * party from player data and the stage from DataTableManager. SetBattleItem then fills the item
 * list that GetItemState searches. The friend getters return 0, -1, empty or null when no friend
 * was given.
 */
using System;
using System.Collections.Generic;
using com.Lorvoro.PuzzleBattle;

public class BattleInfo
{
  /// <summary>
  /// Indexed by stage ID minus one, so only stage IDs 1 to 5 get a name.
  /// </summary>
  private string[] _stageNames = new string[5] { "１ステージ　【バズルの基本操作】", "２ステージ　【大砲をうまく使おう】", "３ステージ　【火のスキルを使おう】", "４ステージ　【スキルを合わせて使おう】", "５ステージ　【地獄】" };
  private Friend _battleFriend;
  private PetData _battleFriendData;
  public List<BattleInfo.ItemInfo> _battleItem;
  public eBattleState CurrentState;
  public ushort[] LeaderSkillID = new ushort[BattleSetting.TEAM_MEMBER_COUNT];
  public Pet[] teamPet = new Pet[5];

  public BattleInfo(ushort StageID, PartyData partyData, Friend battleFriend)
  {
    this._battleItem = new List<BattleInfo.ItemInfo>();
    for (int index = 1; index < 5; ++index)
    {
      // Seats are read by reflection from properties named with the seat number appended, and seat
      // n fills slot n-1; e.g. user_party_member_seat3 fills teamPet[2] and LeaderSkillID[2].
      int seatID = (int) Utility.GetPropValue(partyData, "user_party_member_seat" + index);
      Pet pet = DatabaseManager.playerData.GetPet(seatID);
      this.teamPet[index - 1] = pet;
      this.LeaderSkillID[index - 1] = pet.AbilityID;
    }
    this._battleFriend = battleFriend;
    if (this._battleFriend != null)
      this._battleFriendData = DataTableManager.GetPetData((ushort) this._battleFriend.PetID);
    this.Stage = DataTableManager.GetStageData(StageID);
    // StageID 3 takes _stageNames[2]; an ID outside 1 to 5 leaves StageName null, though Stage is
    // still looked up.
    if (StageID <= 0 || StageID > this._stageNames.Length)
      return;
    this.StageName = this._stageNames[StageID - 1];
  }

  public void SetBattleItem(string data)
  {
    // Expects "itemID,bool" entries joined by ';', e.g. "12,true;15,false" gives two entries. Each
    // call replaces the list, and an empty string leaves it empty.
    this._battleItem.Clear();
    if (data == string.Empty)
      return;
    string[] entries = data.Split(';');
    for (int index = 0; index < entries.Length; ++index)
    {
      string[] fields = entries[index].Split(',');
      BattleInfo.ItemInfo itemInfo = new BattleInfo.ItemInfo(int.Parse(fields[0]), bool.Parse(fields[1]));
      this._battleItem.Add(itemInfo);
    }
  }

  /// <summary>
  /// Takes the first entry with the item ID. With no match the outputs stay 0, 0 and false, and
  /// canUse rests only on the stored count.
  /// </summary>
  public void GetItemState(int itemID, out int userItemID, out int itemNumber, out bool canUse)
  {
    userItemID = 0;
    itemNumber = 0;
    canUse = false;
    for (int index = 0; index < this._battleItem.Count; ++index)
    {
      if (this._battleItem[index].ItemID == itemID)
      {
        userItemID = this._battleItem[index].UserItemID;
        itemNumber = this._battleItem[index].ItemNumber;
        canUse = itemNumber > 0;
        break;
      }
    }
  }

  public StagePoint Stage { get; protected set; }

  public int rewardExp => this.Stage.AwardEXP;

  public int rewardCoin => this.Stage.AwardGold;

  public ushort rewardPetExp => this.Stage.AwardPetEXP;

  public ushort rewardPetExtraExp => this.Stage.ExtraExp;

  public string StageName { get; private set; }

  public string GetBattleFriendPetName()
  {
    return this._battleFriendData != null ? this._battleFriendData.PetTextureName : string.Empty;
  }

  public int GetBattleFriendType()
  {
    return this._battleFriendData != null ? this._battleFriendData.PetKind : -1;
  }

  public int GetBattleFriendPetID()
  {
    return this._battleFriend != null ? this._battleFriend.PetID : 0;
  }

  public int GetBattleFriendID()
  {
    return this._battleFriend != null ? this._battleFriend.FriendID : 0;
  }

  public int GetBattleFriendPetLv()
  {
    return this._battleFriend != null ? this._battleFriend.PetLevel : 0;
  }

  public Friend GetBattleFriend()
  {
    return this._battleFriend != null ? this._battleFriend : null;
  }

  public PetData GetBattleFriendData()
  {
    return this._battleFriendData != null ? this._battleFriendData : null;
  }

  public int GetBattleFriendSkillID()
  {
    return this._battleFriendData != null ? this._battleFriendData.FriendSkill : 0;
  }

  public int ExtraExpRate { get; set; }

  /// <summary>
  /// As a struct it is stored in the list by value, so UserItemID and ItemNumber are a snapshot
  /// taken when the entry is built.
  /// </summary>
  public struct ItemInfo
  {
    public bool Use;

    public ItemInfo(int item_id, bool use) : this()
    {
      this.UserItemID = 0;
      this.ItemNumber = 0;
      Item itemByItemId = DatabaseManager.playerData.GetItem(item_id);
      // An item the player does not have leaves both numbers at 0, which GetItemState reports as
      // not usable.
      if (itemByItemId != null)
      {
        this.UserItemID = itemByItemId.user_item_id;
        this.ItemNumber = itemByItemId.user_item_num;
      }
      this.ItemID = item_id;
      this.Use = use;
    }

    public int UserItemID { get; private set; }

    public int ItemID { get; private set; }

    public int ItemNumber { get; private set; }
  }
}
