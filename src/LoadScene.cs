/*
 * Switches scenes in two hops through a scene named "Empty", so the old scene's assets can be
 * unloaded and garbage collected before the requested scene loads. LoadLevelByName starts the
 * coroutine on the shared Instance, which pauses one second before and one second after the empty
 * scene.
 */
using UnityEngine;
using System;
using System.Collections;

public class LoadScene : MonoBehaviour {

    public static LoadScene Instance = null;

    void Awake()
    {
        Instance = this;
        // The object survives scene loads because the coroutine runs on it and would stop if
        // loading the Empty scene destroyed it.
        DontDestroyOnLoad(gameObject);
    }
	
	public void LoadLevelByName(string name)
    {
        StartCoroutine(LoadLevel(name));
    }

    IEnumerator LoadLevel(string name)
    {
        if (Application.isLoadingLevel == true)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1.0f);

        GameObject borderCameraRoot = GameObject.FindGameObjectWithTag("BorderCameraRoot");
        if (borderCameraRoot != null)
        {
            Camera borderCamera = borderCameraRoot.GetComponentInChildren<Camera>();
            if (borderCamera != null)
            {
                borderCamera.gameObject.SetActive(false);
            }
        }

        Application.LoadLevel("Empty");

        Resources.UnloadUnusedAssets();
        GC.Collect();
        yield return new WaitForSeconds(1.0f);

        Application.LoadLevel(name);
    }
}
