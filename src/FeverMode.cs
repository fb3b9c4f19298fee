/*
 * Drives the fever-state presentation. Show turns on the fever effect object, plays a sound and
 * schedules ActivateFever after the enter time. ActivateFever swaps the effect for a touch hint
 * and a panel overlay and starts the hint animation. PlayerTouchScreen speeds the hint up and
 * restarts a countdown that FixedUpdate runs down to return it to the normal speed, while Close
 * cancels the schedule and hides and resets everything. Animator calls happen only when both the
 * blending component found in Awake and the assigned animator exist.
 */
using UnityEngine;

/// <summary>
/// 表现逻辑
/// 狂暴状态
/// </summary>
public class FeverMode : MonoBehaviour {

    public GameObject _feverGame;//狂暴显示
    public UIWidget _feverTouch;
    public UIWidget _feverBlock;
    bool _fever = false;
    bool _showTouch = false;
    /// <summary>
    /// Seconds left before the touch hint speed goes back to 1.2; it is only counted down while
    /// fever is on and _showTouch is false.
    /// </summary>
    float _countWillShowTouchTime = 0.0f;
    CountDownBlendingSpeed _feverTouchBlending;
    public Animator _feverTouchAnimator;

    void Awake()
    {
        if (_feverGame != null)
        {
            _feverGame.SetActive(false);
        }

        if (_feverTouch != null)
        {
            NGUITools.SetActive(_feverTouch.gameObject, false);
        }
        if (_feverBlock != null)
        {
            NGUITools.SetActive(_feverBlock.gameObject, false);
        }
        _feverTouchBlending = HelpTools.GetComponentInChildren<CountDownBlendingSpeed>(this,true);
    }

    /// <summary>
    /// 开始显示
    /// </summary>
    /// <param name="groundSpritePosition"></param>
    public void Show(Vector3 groundSpritePosition)
    {
        _fever = true;
        if (_feverGame != null)
        {
            _feverGame.SetActive(true);
            AudioController.Play(BattleConst.PetSkillSoundName);

            // Cancelling first leaves a single pending activation if Show is called again before
            // the delay ends.
            CancelInvoke("ActivateFever");
            Invoke("ActivateFever", BattleConst.FeverGameEnterPresentTime);
            _countWillShowTouchTime = BattleConst.FeverGameEnterPresentTime;

            // This is only reached when _feverGame is set, so without it the hint and overlay keep
            // their previous positions.
            SetFeverPosition(groundSpritePosition);
        }
    }

    /// <summary>
    /// 触发
    /// </summary>
    void ActivateFever()
    {
        ParticleSystem particleSys = HelpTools.GetComponentInChildren<ParticleSystem>(_feverGame,true);
        if (particleSys != null)
        {
            // Clearing live particles before deactivating leaves none in the system the next time
            // the effect object is activated.
            particleSys.Clear();
        }
        _feverGame.SetActive(false);
        if (_feverTouch != null)
        {
            _showTouch = true;
            NGUITools.SetActive(_feverTouch.gameObject, true);//开始触摸提示

            if (_feverTouchBlending != null && _feverTouchAnimator != null)
            {
                _feverTouchAnimator.SetFloat("TouchSpeed", 1.2f);
                _feverTouchAnimator.SetBool("Fever_Touch", true);
            }
        }
        if (_feverBlock != null)
        {
            NGUITools.SetActive(_feverBlock.gameObject, true);//显示面板遮罩
        }
    }

    /// <summary>
    /// 关闭显示
    /// </summary>
    public void Close()
    {
        // Cancelling here stops a still-pending ActivateFever from showing the hint and overlay
        // after the mode has closed.
        CancelInvoke("ActivateFever");
        if (_feverGame != null)
        {
            _feverGame.SetActive(false);
        }
        _fever = false;
        _showTouch = false;
        if (_feverTouchBlending != null && _feverTouchAnimator != null)
        {
            _feverTouchAnimator.SetFloat("TouchSpeed", 1.0f);
            _feverTouchAnimator.SetBool("Fever_Touch", false);
        }
        if (_feverTouch != null)
        {
            NGUITools.SetActive(_feverTouch.gameObject, false);
        }
        if (_feverBlock != null)
        {
            NGUITools.SetActive(_feverBlock.gameObject, false);
        }

    }

    public void PlayerTouchScreen()
    {
        if (_feverTouchBlending != null && _feverTouchAnimator != null)
        {
            _feverTouchAnimator.SetFloat("TouchSpeed", 2.0f);
        }
        _showTouch = false;
        _countWillShowTouchTime = BattleConst.FeverModeShowTouchTime;
    }

    void FixedUpdate()
    {
        if (_fever == false) return;
        if (_showTouch == false)
        {
            // Time.deltaTime inside FixedUpdate yields the fixed timestep. Once the countdown
            // passes zero, the speed is set to 1.2 on every fixed step, because nothing here sets
            // _showTouch back to true.
            _countWillShowTouchTime -= Time.deltaTime;
            if (_countWillShowTouchTime <= 0)
            {
                if (_feverTouch != null && _feverTouchBlending != null && _feverTouchAnimator != null)
                {
                    _feverTouchAnimator.SetFloat("TouchSpeed", 1.2f);
                }
            }
        }
    }

    //************* 调整 fever 位置*********
    private void SetFeverPosition(Vector3 Pos)
    {
        if (_feverTouch != null)
        {
            _feverTouch.transform.localPosition = new Vector3(Pos.x, Pos.y, _feverTouch.transform.localPosition.z);
        }
        if (_feverBlock != null)
        {
            _feverBlock.transform.localPosition = new Vector3(Pos.x, Pos.y, _feverBlock.transform.localPosition.z);
        }
    }

}
