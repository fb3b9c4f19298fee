/*
 * Runs in the editor: ticking Trigger does one 2D overlap query over a Size box centred on the
 * object and records what it hit, while gizmos draw the box.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CastBoxTest : MonoBehaviour
{
	public bool Trigger;
	public Vector2 Size=Vector2.one;
	public float Distance=1;
	public int HitCount = 0;
	public GameObject[] HitObjects = new GameObject[0];

	void Start ()
	{
	
	}
	
	void Update ()
	{
		if (Trigger)
		{
			// Trigger is cleared before casting, so each tick of the box runs exactly one cast.
			Trigger=false;
			Cast();
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.matrix=transform.localToWorldMatrix;
		Color c=Color.red;
		c=Color.blue;
		c.a=0.5f;
		Gizmos.color=c;
		Gizmos.DrawCube(Vector3.zero, Size);
		Gizmos.matrix=Matrix4x4.identity;
		Gizmos.DrawLine(transform.position-(Vector3)Size,transform.position+(Vector3)Size);
	}

	void Cast()
	{
		// Corners are position ± Size/2, so Size (2,1) at the origin gives (-1,-0.5) to (1,0.5);
		// rotation and scale do not enter here, unlike in the gizmo cube.
		Collider2D[] r = Physics2D.OverlapAreaAll(transform.position-(Vector3)Size*0.5f,transform.position+(Vector3)Size*0.5f);

		HitCount = r.Length;
		HitObjects = new GameObject[HitCount];
		for (int i=0; i<r.Length; i++)
		{
			HitObjects[i]=r[i].gameObject;
		}
	}


}
