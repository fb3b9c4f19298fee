/*
 * Holds the signed-in player's state on the client: profile counters and timed boost windows as
 * public fields, plus lists of pets, rewards, friends, invites, random friends, parties, items,
 * posts and collected pets and pages. Server records arrive as JSONObject values. Each Add method
 * copies fields through APIMethod helpers into a new object and upserts it by an ID, either
 * replacing the matching entry in place or appending. Del methods remove the first match, and
 * getters scan the lists linearly. Team sets are a separate jagged array of slot values, reached
 * by an explicit set index or through lastTeamSetIndex.
 */
using UnityEngine;
using System.Collections.Generic;
using com.Lorvoro.PuzzleBattle;
using System;
using System.Text.RegularExpressions;

public class PlayerData
{
	public BattleInfo CurrentBattleInfo;
	public string user_name;
	public string user_invite_no;
    public int user_level;
    public int user_experience;
	public int user_energy;
    public int user_max_energy;
	public int user_energy_addition;
	public DateTime user_energy_recovery_time;
	public DateTime user_energy_next_recovery_time;
	public int energy_base;
	public int user_coin;
	public int user_diamond;
	public int user_diamond_free;
    public int user_friendship;
    public int user_item_bag;
	public int user_item_bag_buy;
	public int user_item_bag_used;
	public int user_pet_bag;
	public int user_pet_bag_buy;
	public int user_pet_bag_used;
	public DateTime user_last_login_time;
	public DateTime user_exp_add_start_time;
	public DateTime user_exp_add_end_time;
	public DateTime user_coin_add_start_time;
	public DateTime user_coin_add_end_time;
	public DateTime user_atk_add_start_time;
	public DateTime user_atk_add_end_time;
	public DateTime user_hp_add_start_time;
	public DateTime user_hp_add_end_time;
	public DateTime ponta_lucky_start;
	public DateTime ponta_lucky_end;
	public int ponta_roulette_normal_first;
	public int ponta_roulette_special_first;
	public int user_continuous_login_num;
	public int user_ponta;
	public int user_add_ponta;
	/// <summary>
	/// These multipliers start at 1, so each factor is neutral until a value is assigned.
	/// </summary>
	public float user_exp_add = 1f;
	public float user_coin_add = 1f;
	public float user_atk_add = 1f;
	public float user_hp_add = 1f;
	public TimeSpan user_luckytime = new TimeSpan();
    public int over20;
	public List<PartyData> PartyList = new List<PartyData>();
	public List<Pet> PetList = new List<Pet>();
	public List<Friend> FriendList = new List<Friend>();
	public List<Friend> InviteList = new List<Friend>();
	public List<Friend> RandomList = new List<Friend>() ;
	public List<RewardData> RewardList = new List<RewardData>();
	public List<int> CollectPetList = new List<int>();
	public List<int> CollectPageList = new List<int>();
	public List<AwardData> AwardList = new List<AwardData>();
	public List<Item> ItemList = new List<Item>();
	public List<PostData> PostList = new List<PostData>();

	// Huge array of al pets the player owns;
	private Pet[] ownPets = new Pet[500];

	// Outer array store all team set available
	// Inner array store each team set's member
	// Inner array index is reference of team pet position, 
	// where value is store pet bag id or -1
	// when there no pet
	private int[][] teamSet = new int[0][];
	
	/// <summary>
	/// Backing field for WallLevel. It starts at 1, but WallDurabilityBonus is only computed in the
	/// setter, so the bonus stays 0 until WallLevel is assigned.
	/// </summary>
	private ushort _wallLevel = 1;

	/// <summary>
	/// The team set used by the GetTeamSet, GetTeamPetSet and SetTeamPet overloads that take no set
	/// index; it defaults to 0.
	/// </summary>
	private int lastTeamSetIndex;

	public PlayerData ()
	{
	}

	public ushort Level
	{
		// Narrows user_level to ushort with no range check, so values outside 0 to 65535 wrap; for
		// example, 70000 reads as 4464.
		get{ return (ushort)user_level; }
	}

	public uint CurrentExp
	{
		// Reinterprets user_experience as uint, so a negative value turns into a large number; for
		// example, -1 reads as 4294967295.
		get{ return (uint)user_experience; }
	}

	public int MaxComboBonus
	{
		get;
		protected set;
	}

	public int WallDurabilityBonus
	{
		get;
		protected set;
	}

	public ushort WallLevel
	{
		get{ return _wallLevel; }
		set
		{
			_wallLevel = value;
			// The bonus is the formula value for the new level rounded down, so 12.7 gives 12. It
			// is recomputed on every assignment, even when the level is unchanged.
			WallDurabilityBonus = Mathf.FloorToInt ( DataTableManager.GetFormulaValue ( FormulaData.WALL_DURABILITY_LV_ID, _wallLevel ) );
			SendValueChange ();
		}
	}

	public ushort CurrentStageProgressID
	{
		get;
		protected set;
	}

	/// <summary>
	/// Adds the pet.
	/// - set all pets as a List
	/// - if there is a pet with the same ID as the one being added, replace it with the new one
	/// 
	/// </summary>
	/// <param name="data">Data.</param>
	public void AddPet(JSONObject data)
	{
		if ( null == data ) {
			return;
		}

		Pet pet = new Pet();
		pet.UserPetID = APIMethod.JSONReturnInt(data.GetField ("user_pet_id"));
		// pet_id and user_pet_lv are cast to ushort unchecked, so numbers outside the ushort range
		// wrap.
		pet.PetID = (ushort)APIMethod.JSONReturnInt(data.GetField("pet_id"));
		pet.Level = (ushort)APIMethod.JSONReturnInt(data.GetField("user_pet_lv"));
		pet.UserPetEnhanced = APIMethod.JSONReturnInt(data.GetField("user_pet_enhanced"));
		pet.CurrentEXP = (uint)APIMethod.JSONReturnInt(data.GetField("user_pet_exp"));
		
		// Holds the index of the entry with the same UserPetID, or -1. A match is replaced by the
		// new object rather than updated, so any reference still held to the old Pet no longer
		// reflects the list.
		int counter = -1;
		for(int i = 0 ; i < PetList.Count ; i++ )
		{
			if(
				PetList[i].UserPetID == pet.UserPetID
				)
			{
				counter = i;
				break;
			}
		}
		
		if(counter < 0)
		{
			PetList.Add(pet);
		}
		else
		{
			PetList[counter] = pet;
		}
		pet = null;
	}
	
	public void DelPet(JSONObject data)
	{
		if ( null == data ) {
			return;
		}

		// Only the first pet with this UserPetID is removed, and the loop then stops. An unknown
		// ID leaves PetList unchanged.
		int user_pet_id = APIMethod.JSONReturnInt(data.GetField("user_pet_id"));
		
		for(int i = 0 ; i < PetList.Count ; i++ )
		{
			if(
				PetList[i].UserPetID == user_pet_id
				)
			{
				PetList.Remove(PetList[i]);
				break;
			}
		}
	}

	public void UpdatePetLanguage()
	{
		for(int i = 0 ; i < PetList.Count ; i++ )
		{
			PetList[i].UpdateLanguage();
		}
	}

	/// <summary>
	/// Adds the reward.
	/// - set all data rewards as a List
	/// - if there is a data reward with the same ID as the one being added, replace it with the new one
	/// 
	/// </summary>
	/// <param name="data">Data.</param>
	public void AddReward(JSONObject data)
	{
		if ( null == data ) {
			return;
		}

		RewardData reward = new RewardData();
		reward.user_reward_id = APIMethod.JSONReturnInt(data.GetField ("user_reward_id"));
		reward.user_reward_type = APIMethod.JSONReturnInt(data.GetField("user_reward_type"));
		reward.user_reward_title = APIMethod.JSONReturnInt(data.GetField("user_reward_title"));
		reward.user_reward_friend_name = Regex.Unescape(APIMethod.JSONReturnString(data.GetField("user_reward_friend_name")));
		reward.user_reward_source = APIMethod.JSONReturnInt(data.GetField("user_reward_source"));
		reward.user_reward_desc = APIMethod.JSONReturnInt(data.GetField("user_reward_desc"));
		reward.user_reward_detial = APIMethod.JSONReturnString(data.GetField("user_reward_detial"));
		reward.user_reward_get_date = APIMethod.JSONReturnString(data.GetField("user_reward_get_date"));

		// This is the same upsert as AddPet, keyed on user_reward_id.
		int counter = -1;
		for(int i = 0 ; i < RewardList.Count ; i++ )
		{
			if(
				RewardList[i].user_reward_id == reward.user_reward_id
				)
			{
				counter = i;
				break;
			}
		}
		
		if(counter < 0)
		{
			RewardList.Add(reward);
		}
		else
		{
			RewardList[counter] = reward;
		}
		reward = null;
	}

	public void DelReward(JSONObject data)
	{
		if ( null == data ) {
			return;
		}

		// Removes only the first reward with this ID; an unknown ID changes nothing.
		int user_reward_id = APIMethod.JSONReturnInt(data.GetField("user_reward_id"));
		
		for(int i = 0 ; i < RewardList.Count ; i++ )
		{
			if(
				RewardList[i].user_reward_id == user_reward_id
				)
			{
				RewardList.Remove(RewardList[i]);
				break;
			}
		}
	}

	public void UpdateCollectPageList(JSONObject data)
	{
		if ( null == data ) {
			return;
		}
		
		int PageID = APIMethod.JSONReturnInt(data.GetField ("collection_book_id"));
		
		// FindIndex gives -1 when the ID is absent, so each book ID is stored once and repeated
		// records are no-ops. This keeps CollectPageList free of duplicates.
		int counter = CollectPageList.FindIndex(delegate(int x) {
			return x == PageID;
		});
		
		if(counter == -1)
		{
			CollectPageList.Add(PageID);
		}		
	}

	public void UpdateCollectPetList(JSONObject data)
	{
		if ( null == data ) {
			return;
		}
		
		int PetID = APIMethod.JSONReturnInt(data.GetField ("pet_id"));
		
		// Same set-like insert as UpdateCollectPageList, applied to pet IDs.
		int counter = CollectPetList.FindIndex(delegate(int x) {
			return x == PetID;
		});
		
		if(counter == -1)
		{
			CollectPetList.Add(PetID);
		}		
	}
	/// <summary>
	/// Gets the pet.
	/// </summary>
	/// <returns>The pet.</returns>
	/// <param name="ID">I.</param>
	public Pet GetPet(int ID)
	{
		// Returns the first pet whose UserPetID equals ID, or null when none matches, so callers
		// must handle null.
		Pet pet = null;
		
		for (int i = 0; i < PetList.Count; i++)
		{
			if(PetList[i].UserPetID == ID)
			{
				pet = PetList[i];
				break;
			}
		}
		
		return pet;
	}

	/// <summary>
	/// Gets the pet list. like caravan
	/// </summary>
	/// <returns>The pet list.</returns>
	public List<Pet> GetPetList()
	{
		List<Pet> petList = new List<Pet> ();
		// The result is PetList itself, not a copy, so adding or removing through it changes the
		// player's pets.
		petList = PetList;

		return petList;
	}

	/// <summary>
	/// Gets the pet list.
	/// </summary>
	/// <returns>The pet list.</returns>
	/// <param name="kind">Kind.</param>
	public List<Pet> GetPetList(int kind)
	{
		// Builds a new list, so callers can modify it without touching PetList; a kind with no
		// pets gives an empty list.
		List<Pet> petListBykind = new List<Pet> ();

		for (int i = 0; i < PetList.Count; i++) 
		{
			if(PetList[i].PetKind == kind)
			{
				petListBykind.Add(PetList[i]) ;
			}
		}
		
		return petListBykind;
	}

	/// <summary>
	/// Adds the random friend.
	/// 
	/// </summary>
	/// <param name="data">Data.</param>
	public void AddRandomFriend(JSONObject data)
	{
		if ( null == data ) {
			return;
		}

		Friend randomFriend = new Friend();
		randomFriend.FriendID = APIMethod.JSONReturnInt(data.GetField("friend_user_id"));
		randomFriend.FriendName = Regex.Unescape(APIMethod.JSONReturnString(data.GetField("friend_user_name")));
		randomFriend.FriendLevel = APIMethod.JSONReturnInt(data.GetField("friend_user_level"));
		randomFriend.LastOnlineTime = APIMethod.JSONReturnString(data.GetField("friend_last_login_time"));
		randomFriend.PetID = APIMethod.JSONReturnInt(data.GetField("friend_master_pet_id"));
		randomFriend.PetLevel = APIMethod.JSONReturnInt(data.GetField("friend_master_level"));
		randomFriend.FriendMissionID = APIMethod.JSONReturnInt(data.GetField("friend_mission_id"));
		
		// Upsert keyed on FriendID: a known friend is replaced in place and a new one is appended.
		int counter = -1;
		for(int i = 0 ; i < RandomList.Count ; i++ )
		{
			if(
				RandomList[i].FriendID == randomFriend.FriendID
				)
			{
				counter = i;
				break;
			}
		}
		
		if(counter < 0)
		{
			RandomList.Add(randomFriend);
		}
		else
		{
			RandomList[counter] = randomFriend;
		}
		
		
		randomFriend = null;
	}

	public List<Friend> GetRandomList()
	{
		List<Friend> randomFriends = new List<Friend> ();
		// Returns RandomList itself, so a later ClearRandomList also empties the list a caller is
		// holding.
		randomFriends = RandomList;
		
		return randomFriends;
	}

	public void ClearRandomList()
	{
		RandomList.Clear ();
	}

	public void AddFriend(JSONObject data)
	{
		if ( null == data ) {
			return;
		}
		
		Friend friend = new Friend();
		friend.FriendID = APIMethod.JSONReturnInt(data.GetField("friend_user_id"));
		friend.FriendName = Regex.Unescape(APIMethod.JSONReturnString(data.GetField("friend_user_name")));
		friend.FriendLevel = APIMethod.JSONReturnInt(data.GetField("friend_user_level"));
		friend.LastOnlineTime = APIMethod.JSONReturnString(data.GetField("friend_last_login_time"));
		friend.PetID = APIMethod.JSONReturnInt(data.GetField("friend_master_pet_id"));
		friend.PetLevel = APIMethod.JSONReturnInt(data.GetField("friend_master_level"));
		friend.FriendMissionID = APIMethod.JSONReturnInt(data.GetField("friend_mission_id"));

		
		// Same upsert by FriendID as AddRandomFriend, applied to FriendList.
		int counter = -1;
		for(int i = 0 ; i < FriendList.Count ; i++ )
		{
			if(
				FriendList[i].FriendID == friend.FriendID
				)
			{
				counter = i;
				break;
			}
		}
		
		if(counter < 0)
		{
			FriendList.Add(friend);
		}
		else
		{
			FriendList[counter] = friend;
		}


		friend = null;
	}
	
	public void DelFriend(int friend_user_id)
	{
		// Removes only the first friend with this ID; an unknown ID leaves FriendList unchanged.
		for(int i = 0 ; i < FriendList.Count ; i++ )
		{
			if(
				FriendList[i].FriendID == friend_user_id
				)
			{
				FriendList.Remove(FriendList[i]);
				break;
			}
		}
	}

	public List<Friend> GetFriendList()
	{
		List<Friend> friends = new List<Friend> ();
		// Returns FriendList itself rather than a copy.
		friends = FriendList;
		
		return friends;
	}

	/// <summary>
	/// Get the user friend who in charge of this point
	/// </summary>
	/// <returns>The friends assigned to this point.</returns>
	/// <param name="PointID">Point ID.</param>
	public List<Friend> GetPointFriendList(int PointID)
	{
		List<Friend> friends = new List<Friend> ();
		
		// Collects every friend whose FriendMissionID equals PointID, in list order; when none
		// match, the result is an empty list.
		for (int i = 0; i < FriendList.Count; i++)
		{
			if(FriendList[i].FriendMissionID == PointID)
			{
				friends.Add(FriendList[i]);
			}
		}
		
		return friends;
	}

	public Friend GetFriend(int id)
	{
		Friend friend = null;
		
		for (int i = 0; i < FriendList.Count; i++)
		{
			if(FriendList[i].FriendID == id)
			{
				friend = FriendList[i];
				break;
			}
		}
		
		return friend;
	}
	
	public bool IsFriend(int id)
	{
		bool bFind = false;
		// Uses the same scan as GetFriend but only reports whether a match exists.
		for(int i = 0 ; i < FriendList.Count ; i++ )
		{
			if(FriendList[i].FriendID == id)
			{
				bFind = true;
				break;
			}
		}
		
		return bFind;
	}

    public Friend BattleFriend
    {
        get;
        set;
    }

	public void AddInvite(JSONObject data)
	{
		if ( null == data ) {
			return;
		}
		
		// Reads the same fields as AddFriend except friend_mission_id, so an invite's
		// FriendMissionID keeps the Friend default.
		Friend invite = new Friend();
		invite.FriendID = APIMethod.JSONReturnInt(data.GetField("friend_user_id"));
		invite.FriendName = Regex.Unescape(APIMethod.JSONReturnString(data.GetField("friend_user_name")));
		invite.FriendLevel = APIMethod.JSONReturnInt(data.GetField("friend_user_level"));
		invite.LastOnlineTime = APIMethod.JSONReturnString(data.GetField("friend_last_login_time"));
		invite.PetID = APIMethod.JSONReturnInt(data.GetField("friend_master_pet_id"));
		invite.PetLevel = APIMethod.JSONReturnInt(data.GetField("friend_master_level"));
		
		// Upsert by FriendID, as in AddFriend.
		int counter = -1;
		for(int i = 0 ; i < InviteList.Count ; i++ )
		{
			if(
				InviteList[i].FriendID == invite.FriendID
				)
			{
				counter = i;
				break;
			}
		}
		
		if(counter < 0)
		{
			InviteList.Add(invite);
		}
		else
		{
			InviteList[counter] = invite;
		}
		invite = null;
	}
	
	public void DelInvite(int friend_user_id)
	{
		// Removes only the first invite with this ID.
		for(int i = 0 ; i < InviteList.Count ; i++ )
		{
			if(
				InviteList[i].FriendID == friend_user_id
				)
			{
				InviteList.Remove(InviteList[i]);
				break;
			}
		}
	}

	public List<Friend> GetInviteList()
	{
		List<Friend> invites = new List<Friend> ();
		// Returns InviteList itself rather than a copy.
		invites = InviteList;		
		return invites;
	}

	public Friend GetInvite(int id)
	{
		Friend invite = null;		
		for (int i = 0; i < InviteList.Count; i++)
		{
			if(InviteList[i].FriendID == id)
			{
				invite = InviteList[i];
				break;
			}
		}		
		return invite;
	}

	public void AddParty(JSONObject data)
	{
		if ( null == data ) {
			return;
		}
		
		//Convert JSONObject to PartyData
		PartyData myParty = new PartyData();
		myParty.user_party_id = APIMethod.JSONReturnInt(data.GetField("user_party_id"));
		myParty.user_party_no = APIMethod.JSONReturnInt(data.GetField("user_party_no"));
		myParty.user_party_master_id = APIMethod.JSONReturnInt(data.GetField("user_party_master_id"));
		myParty.user_party_type = APIMethod.JSONReturnInt(data.GetField("user_party_type"));
		myParty.user_party_member_seat1 = APIMethod.JSONReturnInt(data.GetField("user_party_member_seat1"));
		myParty.user_party_member_seat2 = APIMethod.JSONReturnInt(data.GetField("user_party_member_seat2"));
		myParty.user_party_member_seat3 = APIMethod.JSONReturnInt(data.GetField("user_party_member_seat3"));
		myParty.user_party_member_seat4 = APIMethod.JSONReturnInt(data.GetField("user_party_member_seat4"));

		// Parties are keyed on user_party_no, not user_party_id, so a record with a known number
		// replaces that slot even when its id differs.
		int counter = -1;
		for(int i = 0 ; i < PartyList.Count ; i++ )
		{
			if(
					PartyList[i].user_party_no == myParty.user_party_no
				)
			{
				counter = i;
				break;
			}
		}

		if(counter < 0)
		{
			PartyList.Add(myParty);
		}
		else
		{
			PartyList[counter] = myParty;
		}
		myParty = null;
	}

	/// <summary>
	/// Gets the party. When user have more than one parties, return main team
	/// </summary>
	/// <returns>The user's main party.</returns>
	public PartyData GetParty()
	{
		PartyData party = null;
		
		for (int i = 0; i < PartyList.Count; i++)
		{
			// Type 2 marks the main party. The first one in list order wins, and null is returned
			// when no party has that type.
			if(PartyList[i].user_party_type == 2)
			{
				party = PartyList[i];
				break;
			}
		}
		
		return party;
	}

	public PartyData GetParty(int NO)
	{
		PartyData party = null;
		
		for (int i = 0; i < PartyList.Count; i++)
		{
			// Looks up by party number; an unknown number gives null.
			if(PartyList[i].user_party_no == NO)
			{
				party = PartyList[i];
				break;
			}
		}
		
		return party;
	}
	/// <summary>
	/// Check pet whether is in party
	/// </summary>
	/// <returns>true, if pet is in part, false otherwise.</returns>
	/// <param name="ID">I.</param>
	public bool PetIsInParty(int ID)
	{
		bool bInparty = false;

		PartyData party = null;
		
		// Only the first party of type 2 is searched, so a pet seated only in another party gives
		// false.
		for (int i = 0; i < PartyList.Count; i++)
		{
			if(PartyList[i].user_party_type == 2)
			{
				party = PartyList[i];
				break;
			}
		}

		if(party == null)
		{
			return bInparty;
		}

		// Reads the properties user_party_member_seat1 to user_party_member_seat4 by name through
		// Utility.GetPropValue, so renaming those PartyData members breaks this check. For
		// example, ID 42 in seat3 returns true on the third pass.
		for(int i = 1 ; i < 5 ; i++)
		{
			int seatID = (int)Utility.GetPropValue(party, "user_party_member_seat"+i);
			if(seatID == ID)
			{
				bInparty = true;
				break;
			}
		}

		return bInparty;
	}

	public Pet GetPartyLeader()
	{
		// Without a type-2 party, leaderID stays 0 and the result is what GetPet(0) finds, which
		// is null unless a pet has UserPetID 0.
		int leaderID = 0;		
		for (int i = 0; i < PartyList.Count; i++)
		{
			if(PartyList[i].user_party_type == 2)
			{
				leaderID  = PartyList[i].user_party_master_id;
				break;
			}
		}

		return GetPet(leaderID);
	}

	public void AddItem(JSONObject data)
	{
		if ( null == data ) {
			return;
		}

		Item item = new Item();
		item.user_item_id = APIMethod.JSONReturnInt(data.GetField("user_item_id"));
		item.item_id = APIMethod.JSONReturnInt(data.GetField("item_id"));
		item.user_item_num = APIMethod.JSONReturnInt(data.GetField("user_item_num"));

		// Upsert keyed on user_item_id, as AddItem and DelItem both use.
		int counter = -1;
		for(int i = 0 ; i < ItemList.Count ; i++ )
		{
			if(
				ItemList[i].user_item_id == item.user_item_id
				)
			{
				counter = i;
				break;
			}
		}
		
		if(counter < 0)
		{
			ItemList.Add(item);
		}
		else
		{
			ItemList[counter] = item;
		}
		item = null;
	}

	public void DelItem(JSONObject data)
	{
		if ( null == data ) {
			return;
		}
		
		int user_item_id = APIMethod.JSONReturnInt(data.GetField("user_item_id"));
		
		for(int i = 0 ; i < ItemList.Count ; i++ )
		{
			if(
				ItemList[i].user_item_id == user_item_id
				)
			{
				ItemList.Remove(ItemList[i]);
				break;
			}
		}
	}

	public Item GetItem(int ID)
	{
		Item item = null;
		
		for (int i = 0; i < ItemList.Count; i++)
		{
			// Matches on item_id rather than user_item_id. When several entries share an item_id,
			// the first in list order is returned; when none match, the result is null.
			if(ItemList[i].item_id == ID)
			{
				item = ItemList[i];
				break;
			}
		}
		
		return item;
	}

	public void AddPost(JSONObject data)
	{
		if ( null == data ) {
			return;
		}

		PostData post = new PostData();
		post.post_id = APIMethod.JSONReturnInt(data.GetField("post_id"));
		post.post_title = Regex.Unescape(APIMethod.JSONReturnString(data.GetField("post_title")));
		post.post_content = Regex.Unescape(APIMethod.JSONReturnString(data.GetField("post_content")));
		// DateTime.Parse throws FormatException on text it cannot read; the exception leaves the
		// method before the post is stored.
		post.start_time = DateTime.Parse(APIMethod.JSONReturnString(data.GetField("start_time")));
		post.end_time = DateTime.Parse(APIMethod.JSONReturnString(data.GetField("end_time")));
		
		// Upsert keyed on post_id.
		int counter = -1;
		for(int i = 0 ; i < PostList.Count ; i++ )
		{
			if(
				PostList[i].post_id == post.post_id
				)
			{
				counter = i;
				break;
			}
		}
		
		if(counter < 0)
		{
			PostList.Add(post);
		}
		else
		{
			PostList[counter] = post;
		}
		post = null;
	}

	public PostData GetPost(int ID)
	{
		PostData post = null;
		
		for (int i = 0; i < PostList.Count; i++)
		{
			if(PostList[i].post_id == ID)
			{
				post = PostList[i];
				break;
			}
		}
		
		return post;
	}


	public int[] GetTeamSet()
	{
		return GetTeamSet( lastTeamSetIndex );
	}

	public int[] GetTeamSet( int setIndex )
	{
		Debug.Log("GetTeamSet:" + setIndex );
		// An index outside teamSet returns a fresh empty array instead of throwing, so
		// GetTeamPetSet then returns an empty pet array.
		if( setIndex < 0 || setIndex >= teamSet.Length )
		{
			return new int[0];
		}

		// Returns the stored inner array itself, so writes to the result change the team set.
		return teamSet[setIndex];
	}

	public Pet[] GetTeamPetSet()
	{
		return GetTeamPetSet( lastTeamSetIndex );
	}

	public Pet[] GetTeamPetSet( int teamIndex )
	{
		int[] teamSetIndex = GetTeamSet( teamIndex );
		Pet[] pets = new Pet[ teamSetIndex.Length ];
		
		for( int i = 0; i < teamSetIndex.Length; i++ )
		{
			// Each slot value is passed to GetPet. A slot holding -1, or a value that matches no
			// pet, gives null at that position, and the result always has the same length as the
			// set.
			pets[i] = GetPet( teamSetIndex[i] );
		}

		return pets;
	}


	public void SetTeamPet( int teamSetIndex, int teamIndex, int bagIndex )
	{
		// Writes only when the set index and the slot index both pass HelpTools.ArrayBoundCheck;
		// otherwise the call does nothing.
		if( HelpTools.ArrayBoundCheck( teamSet, teamSetIndex ) &&
		   HelpTools.ArrayBoundCheck( teamSet[teamSetIndex], teamIndex ) )
		{
			// bagIndex is checked against ownPets, which has 500 entries. A value that fails the
			// check is stored as -1, the empty-slot marker.
			if( HelpTools.ArrayBoundCheck( ownPets, bagIndex ) )
			{
				teamSet[teamSetIndex][teamIndex] = bagIndex;
			}
			else
			{
				teamSet[teamSetIndex][teamIndex] = -1;
			}
		}
	}

	public void SetTeamPet( int teamIndex, int bagIndex )
	{
		SetTeamPet( lastTeamSetIndex, teamIndex, bagIndex );
	}

	public void RegisterValueChange( Action act )
	{

	}
	
	public void UnregisterValueChange( Action act )
	{

	}

	private void SendValueChange()
	{

	}

	public void AddAward(JSONObject data)
	{
		
	}
}
