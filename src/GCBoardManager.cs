/*
 * Leaderboard time span and collection codes; here FRIENDS is 0, GLOBAL 1.
 */
using UnityEngine;


public enum GCBoardTimeSpan
{
	TODAY = 0,
	WEEK = 1,
	ALL_TIME = 2
}

public enum GCCollectionType
{
	FRIENDS = 0,
	GLOBAL = 1
}
