using UnityEngine;

public class ViewEntryHUD : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	private void OnEnable()
	{	
		
	}
	
	
	private void OnDisable()
	{	
		
	}
	
	
	/// <summary>
	/// Entry screen hands over to the login scene.
	/// </summary>
	public void NextScene(){
		
		
		Application.LoadLevel("LoginScene");
		
		
	}
	
	void OnDestroy(){
		
	}
}
