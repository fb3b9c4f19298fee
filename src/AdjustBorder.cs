/*
 * Once at start, moves this object to a fixed horizontal offset on the left or right, but only if
 * a camera is found under the object tagged BorderCameraRoot. The offset is half of _targetWidth,
 * scaled by _selfFixeSize over _targetFixeSize.
 */
using UnityEngine;

public class AdjustBorder : MonoBehaviour {
    public Camera _main;
    public bool bLeftSide = true;                   //左側true: 右側false
    public float _selfFixeSize = 1080f;             //自身の大きさ
    public float _targetFixeSize = 800f;            //移動目標の大きさ
    public float _targetWidth = 1280f;              //移動目標の幅
    private Camera _borderCamera;                   //カメラ

    //------------------------------------------------------------------
    // [機　能] 生成
    //------------------------------------------------------------------
	void Start () {
        GameObject _object = GameObject.FindGameObjectWithTag("BorderCameraRoot");  //カメラ読み込み
        if(_object != null){
           _borderCamera = HelpTools.GetComponentInChildren<Camera>(_object,true);  //カメラ初期化 
        }

        if(_borderCamera != null){
            // With the defaults, 1080 / 800 * (1280 / 2) = 1.35 * 640 = 864, so x becomes -864 on
            // the left or 864 on the right. The camera only gates this step; none of its values
            // enter the result.
            float _res = _selfFixeSize / _targetFixeSize * (_targetWidth / 2f);
            Vector3 _vLocalPos = transform.localPosition;
            if(bLeftSide)
                _vLocalPos.x = -_res;
            else
                _vLocalPos.x = _res;
            transform.localPosition = _vLocalPos  ;
        }
	}
}
