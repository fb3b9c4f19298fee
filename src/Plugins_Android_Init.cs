using UnityEngine;

public class Plugins_Android_Init : MonoBehaviour
{
	static Plugins_Android_Init mInstance;
	
	public static Plugins_Android_Init instance { get { return  LiveInstance(); } }
	/// <summary>
	/// Returns the instance found in the scene, or creates one. Only an instance created here is
	/// kept across scene loads.
	/// </summary>
	public static Plugins_Android_Init LiveInstance(){
		
		if(mInstance==null) {
			mInstance = FindObjectOfType(typeof(Plugins_Android_Init)) as Plugins_Android_Init;
			
			// Object not found, we create a temporary one
			if (mInstance == null) {
				GameObject obj = new GameObject("[Plugins_Android_Init]");
				DontDestroyOnLoad(obj); // Make us globally accessible, ignoring level loading.
				mInstance = obj.AddComponent<Plugins_Android_Init>();
			}
		}
		return mInstance;
	}
    
    #region Unity_Methods
    void Start () 
    {
        // Attaches this thread to the Java VM so JNI calls made from it can run.
        AndroidJNI.AttachCurrentThread();
    }
    void Update()
    {
    }
    #endregion
}
