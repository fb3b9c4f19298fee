/*
 * While enabled, sets the attached camera's aspect to ContextWidth/ContextHeight (1280/800 = 1.6
 * by default); when disabled, restores the aspect read in Awake.
 */
using UnityEngine;

public class SetCameraAspect : MonoBehaviour {
	private Camera camera;
	public int ContextWidth = 1280;
	public int ContextHeight = 800;

	private float _defaultAspect;

	private void Awake()
	{
		camera = GetComponent<Camera>();
		_defaultAspect = camera.aspect;
	}

	private void OnEnable()
	{
		if(camera != null)
			camera.aspect = (float)ContextWidth / (float)ContextHeight;
	}

	private void OnDisable()
	{
		if(camera != null)
			camera.aspect = _defaultAspect;
	}
}
