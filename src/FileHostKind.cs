/*
 * File host kinds with implicit values, so Facebook is 0 and DiskGameFile 2.
 */
using UnityEngine;



public enum FileHostKind
{
	Facebook,
	GameFile,
	DiskGameFile,
}
