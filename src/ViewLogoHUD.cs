using UnityEngine;

/// <summary>
/// Logo screen. Animation events call NextLogo and NextScene.
/// </summary>
public class ViewLogoHUD : MonoBehaviour {

	public GameObject skPanel;
	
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
	/// Shows the second logo panel when one is assigned.
	/// </summary>
	public void NextLogo(){
		
		if(skPanel != null){
			skPanel.SetActive(true);
		}
	}
	
	public void NextScene(){
		
		Application.LoadLevel("CheckPatchScene");
		
	}
	
	void OnDestroy(){
		
	}
}
