using UnityEngine;

/// <summary>
/// 单位受理角色。
/// 发送控制信息和获取单位数据的类必须继承此类。
/// </summary>
public class UnitOperatorReceiver : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
    
    }
    
    // Update is called once per frame
    void Update ()
    {
    
    }
}
