// Stand-in for the NGUI plug-in: the controls (UIButton, UIInput, UIToggle, UIProgressBar, UISlider, UI2DSpriteAnimation).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A click (the OnClick message) runs onClick while the button is enabled.
/// </summary>
public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    [SerializeField]
    private bool mIsEnabled = true;
    [SerializeField]
    private string mNormalSprite;

    public bool isEnabled
    {
        get { return mIsEnabled; }
        set { mIsEnabled = value; }
    }

    /// <summary>
    /// The sprite shown at rest, put on the UISprite of the button.
    /// </summary>
    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.spriteName = value;
            }
        }
    }

    void OnClick()
    {
        if (isEnabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}

public class UIInput : MonoBehaviour
{
    [SerializeField]
    private string mValue = "";

    public bool isSelected;

    public string value
    {
        get { return mValue; }
        set { mValue = value ?? ""; }
    }
}

/// <summary>
/// A click flips the value; each change runs onChange with UIToggle.current set.
/// </summary>
public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField]
    private bool mValue;

    public bool value
    {
        get { return mValue; }
        set
        {
            if (mValue == value)
            {
                return;
            }
            mValue = value;
            UIToggle before = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = before;
        }
    }

    void OnClick()
    {
        value = !value;
    }
}

/// <summary>
/// Holds a value from 0 to 1 and places the thumb on the foreground's span at that value (the
/// foreground centred on its local position, thumb and foreground under the same parent).
/// </summary>
public class UIProgressBar : MonoBehaviour
{
    public UIWidget foregroundWidget;
    public UIWidget backgroundWidget;
    public Transform thumb;

    [SerializeField]
    protected float mValue = 1f;
    [SerializeField]
    private float mAlpha = 1f;

    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v)
            {
                return;
            }
            mValue = v;
            if (thumb != null && foregroundWidget != null)
            {
                Vector3 pos = thumb.localPosition;
                pos.x = foregroundWidget.transform.localPosition.x + (v - 0.5f) * foregroundWidget.width;
                thumb.localPosition = pos;
            }
        }
    }

    /// <summary>
    /// The alpha of the bar, given to its foreground and background widgets.
    /// </summary>
    public float alpha
    {
        get { return mAlpha; }
        set
        {
            mAlpha = value;
            if (foregroundWidget != null)
            {
                foregroundWidget.alpha = value;
            }
            if (backgroundWidget != null)
            {
                backgroundWidget.alpha = value;
            }
        }
    }
}

public class UISlider : UIProgressBar
{
}

/// <summary>
/// Shows the frames one after another on the UI2DSprite of its object while enabled.
/// </summary>
public class UI2DSpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 20;
    public bool loop = true;
    public Sprite[] frames;

    private UI2DSprite mSprite;
    private int mIndex;
    private float mElapsed;

    void Update()
    {
        if (frames == null || frames.Length == 0 || framesPerSecond <= 0)
        {
            return;
        }
        mElapsed += Time.deltaTime;
        float step = 1f / framesPerSecond;
        while (mElapsed >= step)
        {
            mElapsed -= step;
            if (++mIndex >= frames.Length)
            {
                if (!loop)
                {
                    enabled = false;
                    return;
                }
                mIndex = 0;
            }
            if (mSprite == null)
            {
                mSprite = GetComponent<UI2DSprite>();
            }
            if (mSprite != null)
            {
                mSprite.sprite2D = frames[mIndex];
            }
        }
    }
}
