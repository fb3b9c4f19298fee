/*
 * Declares a component whose Start and Update bodies are empty.
 */
using UnityEngine;

public class Skill_FX : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
