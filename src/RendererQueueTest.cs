/*
 * Copies sortingOrder every frame onto the first Renderer found on this object or its children,
 * inactive ones included.
 */
using UnityEngine;

public class RendererQueueTest : MonoBehaviour {
	Renderer r;
	public int sortingOrder;
	void Start () {
		r = GetComponentInChildren<Renderer> (true);
	}
	
	void Update () {
		if (r) {
			r.sortingOrder = sortingOrder;
		}
	}
}
