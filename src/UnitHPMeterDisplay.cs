/*
 * Keeps an NGUI progress bar over a tracked character as its life meter. Show picks the camera
 * that draws this bar and the one that draws the unit, then LateUpdate follows the unit's
 * position, writes life over max life into the bar, fades it when AutoHide is on and DisplayTime
 * seconds pass without a change, and deactivates the object half a second after the unit is gone
 * or dead. Deactivation hands this instance to the registered OnDisable callback.
 */
using System;
using UnityEngine;


public class UnitHPMeterDisplay : MonoBehaviour
{
    /// <summary>
    /// 追蹤的單位
    /// </summary>
    private Unit_Charactor TraceUnit;
    /// <summary>
    /// 上一次更新位置時的位置
    /// </summary>
    private Vector3 lastPosition;
    /// <summary>
    /// 本身控制的畫面
    /// </summary>
    private Camera displayCamera;
    /// <summary>
    /// 追蹤目標的攝影機
    /// </summary>
    private Camera targetDisplayCamera;

    /// <summary>
    /// When set, the bar turns transparent once nextHideTime, the moment DisplayTime after the last
    /// value change, has passed.
    /// </summary>
    public bool AutoHide = false;
    private float nextHideTime = 0;
    public UIWidget.Pivot pivot = UIWidget.Pivot.Center;
    /// <summary>
    /// 延遲關閉
    /// </summary>
    private float disableDelay = 0.5f;

    [TooltipAttribute("設定過多久之後自動隱藏")]
    public float DisplayTime = 3;

    [SerializeField]
    protected UIProgressBar _progressBar;
    public UIProgressBar ProgressBar
    {
        get
        {
            return _progressBar;
        }
    }

    /// <summary>
    /// Writing the same value does not push nextHideTime back, so a steady life total lets AutoHide
    /// fade the bar.
    /// </summary>
    public float Value
    {
        set
        {
            if (ProgressBar != null)
            {
                if (ProgressBar.value != value)
                {
                    nextHideTime = Time.time + DisplayTime;
                }
                ProgressBar.value = value;                
            }
        }
    }
    [SerializeField]
    protected TweenProgressBar _tweenProgress;
    public TweenProgressBar TweenProgress
    {
        get
        {
            return _tweenProgress;
        }
    }

    private System.Action<UnitHPMeterDisplay> OnDisableAction;

    void Awake()
    {
        // Serialized references left empty are filled by searching the children.
        if (_tweenProgress == null)
        {
            _tweenProgress = HelpTools.GetComponentInChildren<TweenProgressBar>(this, true);
        }
        if (_progressBar == null)
        {
            _progressBar = HelpTools.GetComponentInChildren<UIProgressBar>(this, true);
        }
    }

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
    void LateUpdate()
    {
        // The countdown runs only while the unit is missing or dead and is reset to 0.5 by Show;
        // at 60 frames per second the meter lasts about 30 frames.
        if (TraceUnit == null || TraceUnit.IsAlive == false)
        {
            disableDelay -= Time.deltaTime;
        }
        if (TraceUnit != null)
        {
            // The position is recomputed only when WorldPos changed, so a still unit costs no
            // camera conversions.
            if (lastPosition != TraceUnit.WorldPos)
            {
                ReflashPosition();
            }
            // A MaxLife of zero shows a full bar instead of dividing by zero.
            if (TraceUnit.MaxLife != 0)
            {
                Value = TraceUnit.Life / (float)TraceUnit.MaxLife;
            }
            else
            {
                Value = 1f;
            }
        }
        // Deactivating runs OnDisable, which passes this meter to the registered callback.
        if (disableDelay <= 0)
        {
            TraceUnit = null;
            gameObject.SetActive(false);
        }        
        
        if (ProgressBar != null)
        {                
            if (AutoHide && nextHideTime <= Time.time)
            {
                ProgressBar.alpha = 0;                    
            }
            else
            {
                ProgressBar.alpha = 1;
            }
        }            
    }

    /// <summary>
    /// 依照目前單位的位置刷新本身的位置
    /// </summary>
    private void ReflashPosition()
    {
        // Returns before storing lastPosition, so with a camera missing the position keeps
        // differing and LateUpdate retries each frame.
        if (displayCamera == null || targetDisplayCamera == null || TraceUnit == null)
        {
            return;
        }
        lastPosition = TraceUnit.WorldPos;

        //計算準星要顯示的位置
        Vector3 unitWorldPos = GetUnitPosition();
        // The unit's point is projected to the screen with the camera that draws the unit, then
        // back into world space with this bar's camera, so the two may sit on different layers.
        transform.position = displayCamera.ScreenToWorldPoint(targetDisplayCamera.WorldToScreenPoint(unitWorldPos));
    }

    /// <summary>
    /// Chooses which of the unit's anchor points the bar follows from pivot; any value not listed
    /// falls back to WorldCenter.
    /// </summary>
    private Vector3 GetUnitPosition()
    {
        if (TraceUnit == null)
        {
            return Vector3.zero;
        }
        else
        {
            switch (pivot)
            {
                case UIWidget.Pivot.Center:
                    return TraceUnit.WorldCenter;
                case UIWidget.Pivot.Left:
                    return TraceUnit.WorldLeft;
                case UIWidget.Pivot.Right:
                    return TraceUnit.WorldCenter;
                case UIWidget.Pivot.Top:
                    return TraceUnit.WorldUpperCenter;
                case UIWidget.Pivot.TopLeft:
                    return TraceUnit.WorldUpperLeft;
                case UIWidget.Pivot.TopRight:
                    return TraceUnit.WorldUpperRight;
                case UIWidget.Pivot.Bottom:
                    return TraceUnit.WorldLowerCenter;
                case UIWidget.Pivot.BottomLeft:
                    return TraceUnit.WorldLowerLeft;
                case UIWidget.Pivot.BottomRight:
                    return TraceUnit.WorldLowerRight;
            }
        }
        return TraceUnit.WorldCenter;
    }


    void OnDisable()
    {
        if (OnDisableAction != null)
        {
            OnDisableAction(this);
        }
    }

    public void Show(Unit_Charactor unit)
    {
        // Null units are ignored, and a unit without an Entity is taken as drawn by Camera.main.
        // disableDelay is reset so a reused meter gets its full half second again.
        if (unit == null)
        {
            return;
        }
        //尋找本身顯示UI的攝影機
        displayCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        //尋找追蹤目標顯示UI的攝影機
        if (unit.Entity != null)
        {
            targetDisplayCamera = NGUITools.FindCameraForLayer(unit.Entity.layer);
        }
        else
        {
            //不然就直接以主攝影機
            targetDisplayCamera = Camera.main;
        }

        gameObject.SetActive(true);
        TraceUnit = unit;
        ReflashPosition();
        disableDelay = 0.5f;
    }
    public void RegisterOnDisableEvent(Action<UnitHPMeterDisplay> action)
    {
        // Removing before adding keeps one copy of the callback when it is registered twice.
        OnDisableAction -= action;
        OnDisableAction += action;
    }
    public void UnregisterOnDisableEvent(Action<UnitHPMeterDisplay> action)
    {
        OnDisableAction -= action;
    }
}
