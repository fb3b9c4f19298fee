/*
 * Leaderboard time span and collection codes; here GLOBAL is 0, FRIENDS 1.
 */
using UnityEngine;


public enum GPBoardTimeSpan
{
	TODAY = 0,
	WEEK = 1,
	ALL_TIME = 2
}

public enum GPCollectionType
{
	GLOBAL = 0,
	FRIENDS = 1
}
