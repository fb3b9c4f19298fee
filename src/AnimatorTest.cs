/*
 * Draws a column of IMGUI buttons that drive the Animator on this object by toggling bools, firing
 * triggers and jumping straight to a state.
 */
using UnityEngine;

public class AnimatorTest : MonoBehaviour {

	Animator animator;

	void Start () 
	{
		animator = GetComponent<Animator>();
	}

	void OnGUI ()
	{
		if (animator)
		{
			Rect rect = new Rect(10,10,200,30);

			if(GUI.Button(rect,"Walk/Idle"))
			{
				animator.SetBool("Walking",!animator.GetBool("Walking"));
			}

			// Each button sits one button height below the last, so the rows start at y 10, 40, 70
			// and so on.
			rect.y+=rect.height;

			if(GUI.Button(rect,"Attack"))
			{
				animator.SetTrigger("Attack");
			}

			rect.y+=rect.height;

			if(GUI.Button(rect,"BeHit"))
			{
				animator.SetTrigger("BeHit");
			}

			rect.y+=rect.height;

			if(GUI.Button(rect,"Attack State"))
			{
				animator.Play("Attack", 0);
			}

			rect.y+=rect.height;

			if(GUI.Button(rect,"Blink"))
			{
				animator.SetBool("Blink",!animator.GetBool("Blink"));
			}

			rect.y+=rect.height;
		}
	}
}
