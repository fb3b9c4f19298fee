using UnityEngine;

/// <summary>
/// One tile of a scrolling background; width and transform come from the UITexture on the same
/// object.
/// </summary>
public class ScrollingObj : MonoBehaviour
{
    private UITexture _uiTexture;
  
    void Awake()
    {
        _uiTexture = GetComponent<UITexture>();
    }

	// Use this for initialization
	void Start ()
    {
 
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    public int Width
    {
        // Needs a UITexture on this object; without one, Awake leaves the field null and this
        // throws.
        get { return _uiTexture.width; }
    }

    public Transform CachedTransform
    {
        get { return _uiTexture.cachedTransform; }
    }
}
