/*
 * Holds HTML color-name constants, with two aliases that give fake-server output and async-socket
 * output their own colors.
 */
using UnityEngine;

public class BELVORAColorConst
{
	/// HTML Color 
	public const string HTML_RED="red";
	public const string HTML_GREEN="green";
	public const string HTML_BLUE="blue";
	
	public const string HTML_CYAN="cyan";
	public const string HTML_ORANGE="orange";
	
	public const string HTML_FAKE_SERVER_OUTPUT=HTML_CYAN;
	public const string HTML_ASYNC_SOCKET_OUTPUT=HTML_ORANGE;
}
