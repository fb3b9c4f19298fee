using UnityEngine;

/// <summary>
/// 以數字圖片顯示整數：子物件的 SpriteRenderer 由左到右各顯示一位數
/// </summary>
public class Number2DSprite : MonoBehaviour
{
    /// <summary>
    /// 0~9 的數字圖片
    /// </summary>
    private Sprite[] _numberSprites;
    private SpriteRenderer[] _digitRenderers;
    private int _value;

    /// <summary>
    /// Looked up on first use, because the object may still be inactive when the sprites are set.
    /// </summary>
    private SpriteRenderer[] DigitRenderers
    {
        get
        {
            if (_digitRenderers == null)
            {
                _digitRenderers = GetComponentsInChildren<SpriteRenderer>(true);
            }
            return _digitRenderers;
        }
    }

    public void SetNumberSprite(Sprite[] numberSprites)
    {
        _numberSprites = numberSprites;
        Value = _value;
    }

    /// <summary>
    /// The highest digit goes to the first renderer; renderers past the last digit are hidden.
    /// For example 12 on three renderers shows "1", "2" and hides the third.
    /// </summary>
    public int Value
    {
        get { return _value; }
        set
        {
            _value = value;
            if (_numberSprites == null)
            {
                return;
            }
            string digits = Mathf.Abs(_value).ToString();
            for (int i = 0; i < DigitRenderers.Length; i++)
            {
                bool show = i < digits.Length;
                DigitRenderers[i].enabled = show;
                if (show)
                {
                    DigitRenderers[i].sprite = _numberSprites[digits[i] - '0'];
                }
            }
        }
    }
}
