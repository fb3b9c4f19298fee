/*
 * Plays the Idle clip one physics step after waking, and in the editor hides or shows every bone
 * whose transform path lacks "head".
 */
using UnityEngine;
using System.Collections;
using SmoothMoves;

public class BoneTest : MonoBehaviour {

	public bool hideBodyPart;

	public BoneAnimation ba;
	public void Awake() {
		ba = GetComponent<BoneAnimation>();
		StartCoroutine(delay());
	}

	public IEnumerator delay() {
		yield return new WaitForFixedUpdate();
		ba.Play("Idle");
	}

	public void OnValidate() {
		if (ba) {
			// The loop indexes mBoneTransformPaths with the length of mBoneSource, so the two
			// arrays are read as parallel.
			for (int i = 0; i<ba.mBoneSource.Length; i++) {
				if (!ba.mBoneTransformPaths[i].ToLower().Contains("head")) {
					ba.HideBone(ba.mBoneSource[i].boneName, hideBodyPart);
				}
			}
		}
	}

}
