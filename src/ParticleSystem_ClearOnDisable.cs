/*
 * Clears live particles when the object itself goes inactive, not when only this component is
 * disabled.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystem_ClearOnDisable : MonoBehaviour {

    void OnDisable()
    {   //在物件disable時會清掉粒子以免錯誤活化時有之前的殘骸
        if (gameObject.activeInHierarchy == false)
            particleSystem.Clear();
    }
}
