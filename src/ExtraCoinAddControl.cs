/*
 * On start, fires the "ExtraCoin" animator trigger when an Animator is present, and copies the
 * source label's text into the coin label when both labels are assigned.
 */
using UnityEngine;

/// <summary>
/// 額外獲得金幣動畫控制
/// </summary>
public class ExtraCoinAddControl : MonoBehaviour
{
    public UILabel _sourceLabel;
    public UILabel _coinLabel;

	// Use this for initialization
	void Start ()
    {
        Animator anim = GetComponent<Animator>();
        if (anim != null)
        {
            anim.SetTrigger("ExtraCoin");
        }
        SetLabelValue();
	}

    //設定數值
    void SetLabelValue()
    {
        if (_sourceLabel != null && _coinLabel != null)
        {
            _coinLabel.text = _sourceLabel.text;
        }
    }
}
