using UnityEngine;

/// <summary>
/// Stores an atlas and passes it to every BindingAtlasCompoment under this object, inactive ones
/// included, so all those sprites use the same atlas.
/// </summary>
public class BindingAtlasToAllCompoment : MonoBehaviour 
{
    public UIAtlas _atlas;

    private BindingAtlasCompoment[] _bindingCompoments;

    public void SetAtlas(ref UIAtlas atlas)
    {
        _atlas = atlas;
        _bindingCompoments = this.GetComponentsInChildren<BindingAtlasCompoment>(true);
        for (int i = 0; i < _bindingCompoments.Length; ++i)
        {
            _bindingCompoments[i].Binding(ref _atlas);
        }
    }
}
