/*
 * Shows one skill's charge as the fill of a sprite. UpdateCharge sets a target, and FixedUpdate
 * moves the fill towards it step by step. Reaching a full fill of 1 starts the colour and scale
 * tweens. A click works only at full charge: it raises OnSkillClick and empties the charge.
 */
using UnityEngine;

public class BattleSkillIcon : MonoBehaviour
{
    private TweenColor _tweenColor;
    private TweenScale _tweenScale;
    public TweenScale _tweenParentScale;

    private UISprite _sprite;
    private bool needUpdate = false;
    private float _currentAmount = 0.0f;

    public eElementCubeType _cubeType;

    #region Event
    public event System.Action<BattleSkillIcon> OnSkillClick;
    #endregion

    void Awake()
    {
        _tweenColor = this.GetComponent<TweenColor>();
        _tweenScale = this.GetComponent<TweenScale>();
        _sprite = this.GetComponent<UISprite>();
        if (_tweenScale != null)
        {
            _tweenScale.enabled = false;
        }
        if(_sprite != null)
        {
            _sprite.fillAmount = 0.0f;
        }

        needUpdate = false;
        _currentAmount = 0.0f;
    }

    void FixedUpdate()
    {
        if(needUpdate && _sprite != null)
        {
            if (_sprite.fillAmount < _currentAmount)
            {
                // A rise moves a tenth of the target per step. For a target of 0.5, each step adds
                // 0.05, and Min stops it exactly on 0.5, so the equality check below can end the
                // update.
                float step = _currentAmount / 10;
                float value = Mathf.Min(_sprite.fillAmount + step, _currentAmount);
                _sprite.fillAmount = value;

                // Only a target of exactly 1.0 can get here, so the full-charge tweens play once,
                // when the fill lands on 1.
                if (_sprite.fillAmount == 1.0f)
                {
                    ChargeFull();
                }
            }
            else if(_sprite.fillAmount > _currentAmount)
            {
                float step = 0.05f;
                // A fall moves 0.05 per step and can drop below a nonzero target; the rising
                // branch then brings it back up on later steps.
                float value = Mathf.Max(0, _sprite.fillAmount - step);
                _sprite.fillAmount = value;
            }            

            if(_sprite.fillAmount == _currentAmount)
            {
                needUpdate = false;
            }
        }
    }

    public void UpdateCharge(float currentPercent)
    {        
        _currentAmount = currentPercent;
        needUpdate = true; 

        // Partial charge updates pulse the parent. A full charge shows the full-charge tweens
        // instead.
        if(_currentAmount != 1.0f && _tweenParentScale != null)
        {
            _tweenParentScale.ResetToBeginning();
            _tweenParentScale.PlayForward();
        }
    }

    private void ChargeFull()
    {
        if(_tweenColor != null && _tweenScale != null)
        {
            _tweenScale.enabled = true;
            _tweenColor.ResetToBeginning();
            _tweenColor.PlayForward();
            _tweenScale.ResetToBeginning();
            _tweenScale.PlayForward();
        }
    }

    private void OnClick()
    {
        // The target must be exactly 1, so a charge just under full cannot be used.
        if(_currentAmount != 1)
        {
            return;
        }

        if(OnSkillClick != null)
        {
            OnSkillClick(this);
        }

        ChargeEmpty();

        if (_tweenParentScale != null)
        {
            _tweenParentScale.ResetToBeginning();
            _tweenParentScale.PlayForward();
        }
    }

    public void ChargeEmpty()
    {
        // Undoes what the full-charge tweens changed before the fill drains back to zero.
        _sprite.color = Color.white;
        transform.localScale = Vector3.one;
        if (_tweenScale != null)
        {
            _tweenScale.enabled = false;
        }
       
        _currentAmount = 0.0f;
        needUpdate = true;
    }
}
