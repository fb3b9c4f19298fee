/*
 * Applies the inspector sorting layer and order to this object's MeshRenderer at start, and does
 * nothing when there is none.
 */
using UnityEngine;

public class SetMeshRenderSortingLayer : MonoBehaviour {

	public string		sortingLayerName;
	public int			sortingOrder;
	// Use this for initialization
	void Start () {
		ResetSorting ();
	}

	public void ResetSorting()
	{
		MeshRenderer meshrender	= GetComponent<MeshRenderer>();
		if( meshrender != null )
		{
			meshrender.renderer.sortingLayerName = sortingLayerName;
			meshrender.renderer.sortingOrder = sortingOrder;
		}
	}
}
