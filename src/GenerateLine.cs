/*
 * Counts ElementCube colliders leaving this 2D trigger down from PassCount and raises
 * GenerateAllPass when it reaches zero.
 */
using UnityEngine;

public class GenerateLine : MonoBehaviour
{
	public event System.Action GenerateAllPass;  
	
	public int PassCount { get; set; }
	
	private void Start()
	{
	}
	
	private void Update()
	{
	}
	
	private void OnTriggerExit2D(Collider2D other)
	{
		if( other.CompareTag("ElementCube") )
		{
			PassCount--;
		}
		
		if( PassCount == 0 )
		{
			if( GenerateAllPass != null )
			{
				GenerateAllPass();
			}
		}
	}
}
