/*
 * Holds the network protocol version number as a compile-time constant.
 */
using UnityEngine;

public class BELVORANetworkConst
{
	public const int PROTOCOL_VER = 1;
}
