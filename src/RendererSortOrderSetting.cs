using UnityEngine;


/// <summary>
/// 控制渲染排序
/// </summary>
public class RendererSortOrderSetting : MonoBehaviour
{
    /// <summary>
    /// 深度
    /// </summary>
    public int SortOrder = 0;

    /// <summary>
    /// 开始
    /// </summary>
    void Start()
    {
        SetSortOrder();
    }

    /// <summary>
    /// 在编辑器中修改属性时调用
    /// </summary>
    void OnValidate()
    {
        // Re-applies in the editor so changing SortOrder shows at once without entering play mode.
        SetSortOrder();
    }

    /// <summary>
    /// 设置排序
    /// </summary>
    void SetSortOrder()
    {
        // Includes inactive children, so renderers that are enabled later keep the same order; a
        // child added after Start is not covered until the next call.
        Renderer[] renders = GetComponentsInChildren<Renderer>(true);

        foreach (Renderer item in renders)
        {
            item.sortingOrder = SortOrder;
        }
    }
}
