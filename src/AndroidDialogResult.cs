/*
 * Dialog outcomes as fixed integers, numbered 0 through 5 in order.
 */
using UnityEngine;

public enum AndroidDialogResult {
	YES 		= 0,
	NO 			= 1,
	RATED 		= 2,
	REMIND 		= 3,
	DECLINED 	= 4,
	CLOSED 		= 5
}
