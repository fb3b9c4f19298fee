/*
 * Plain public-field record; LastOnlineTime is kept as an unparsed string.
 */
using UnityEngine;

public class Friend {
	public int FriendID;
	public string FriendName;
	public int FriendLevel;
	public int PetID;
	public int PetLevel;
	public string LastOnlineTime;
	public int FriendMissionID;
}
