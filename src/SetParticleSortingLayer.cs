/*
 * Copies the inspector sorting layer and order onto the particle system's renderer in Awake, in
 * the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetParticleSortingLayer : MonoBehaviour {

	public string		sortingLayerName;
	public int			sortingOrder;

	void Awake () {

		particleSystem.renderer.sortingLayerName = sortingLayerName;
		particleSystem.renderer.sortingOrder = sortingOrder;
	}

	// Update is called once per frame
	void Update () {
	}

	void Start () {
	}
}
