using UnityEngine;


/// <summary>
/// Assigns the given atlas to the UISprite on this GameObject.
/// </summary>
public class BindingAtlasCompoment : MonoBehaviour
{
    public void Binding(ref UIAtlas atlas)
    {
        UISprite frame = this.GetComponent<UISprite>();
        frame.atlas = atlas;
    }
}
