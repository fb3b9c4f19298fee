/*
 * Builds a material from the "Custom/UnlitFlow" shader with Source as its texture, sets _HSpeed by
 * direction and _VSpeed to 0 where the shader has them, assigns it to this renderer and scales the
 * object to 1024 by 578.
 */
using UnityEngine;

public class ScrollingObjWithMaterial : MonoBehaviour
{
    public float speed = 1f;
    public Texture Source;

    private Material _mat;
    private Transform _cachedTransform;

    public HorizontalScrollOption Direction = HorizontalScrollOption.Right;
  
    void Start()
    {
        _mat = new Material(Shader.Find("Custom/UnlitFlow"));

        _mat.mainTexture = Source;
     
        if (_mat.HasProperty("_HSpeed"))
        {
            // Direction Right gives a negative _HSpeed, for example -1 with the default speed of
            // 1.
            _mat.SetFloat("_HSpeed", speed * (Direction == HorizontalScrollOption.Right? -1 : 1));
        }

        if (_mat.HasProperty("_VSpeed"))
        {
            _mat.SetFloat("_VSpeed", 0);
        }

        renderer.material = _mat;
        _cachedTransform = transform;

        // The two-argument Vector3 leaves the z scale at 0.
        _cachedTransform.localScale = new Vector3(1024, 578);

    }

    void Update()
    { 
    }
}
