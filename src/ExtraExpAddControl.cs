/*
 * On start, fires the "ExtraExp" animator trigger when an Animator is present, and copies the
 * source sprite's image into the turtle sprite when both are assigned.
 */
using UnityEngine;

/// <summary>
/// 額外獲得經驗動畫控制
/// </summary>
public class ExtraExpAddControl : MonoBehaviour
{
    public UI2DSprite _sourceSprite;
    public UI2DSprite _turtleSprite;

    // Use this for initialization
    void Start ()
    {
        Animator anim = GetComponent<Animator>();
        if (anim != null)
        {
            anim.SetTrigger("ExtraExp");
        }
        SetTurtleSprite();
	}

    //設定烏龜Icon
    void SetTurtleSprite()
    {
        if (_turtleSprite != null && _sourceSprite != null)
        {
            _turtleSprite.sprite2D = _sourceSprite.sprite2D;
        }
    }
}
