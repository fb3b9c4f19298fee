/*
 * On Awake, gives every material on every renderer in this hierarchy the shader found by the name
 * of its current shader.
 */
using UnityEngine;

/// <summary>
/// 用於重新輸入Shader至被刪除部份的
/// 因為在Unity3.5的版本下不支援動態載入
/// Shader，但可以將純物件加入子物件做擴
/// 展以作為替代的方案。
/// </summary>
public class ReloadShaders : MonoBehaviour
{
    /// <summary>
    /// 初始化額外的效果
    /// </summary>
    void Awake()
    {
        Renderer[] ObjsRenderer = gameObject.GetComponentsInChildren<Renderer>();

        // Renderer.materials returns this renderer's own material instances, so shared materials
        // are not changed.
        foreach (Renderer r in ObjsRenderer)
            foreach (Material m in r.materials)
                m.shader = Shader.Find(m.shader.name);
        
    }
}
