/*
 * Marker component; a PartyDragDropItem dropped onto an object carrying it fires its drop command.
 */
using UnityEngine;

public class PartyDragDropSurface : MonoBehaviour {
}
