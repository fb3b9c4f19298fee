using UnityEngine;

// cs class for loadAB to binding
public class LoadABDataBinding : MonoBehaviour {
	
	/// <summary>
	/// Start and Update are both empty, so attaching this component changes nothing at runtime.
	/// </summary>
	void Start ()
    {
	
	}
	
	
	void Update ()
    {
	
	}
}
