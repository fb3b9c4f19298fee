/*
 * Drives the battle HUD: a slider and label for wall durability, a "+N" gain animation when
 * durability rises, a remaining-enemy count, and the win or lose effect shown before the result
 * screen. Awake stores one instance in a static field, and the static DisplayBattleResult routes
 * through it. After a result effect is shown, a coroutine waits one second and then makes this
 * object NGUI's generic event handler. From then on a click or a timed Invoke reaches OnClick,
 * which forwards to ShowBattleResult. Start sets bInitialize, so gain animations only play for
 * updates made after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.Lorvoro.PuzzleBattle;

public class UI_Battle_Function : MonoBehaviour
{
    private const string AmountFormat = "x{0}";

    private static UI_Battle_Function instance;

    [SerializeField]
    private UILabel PowerCount;
    private float petHeadOffset;
    private float petHeadScale = 1f;


    private bool _skipEffectOnClick = false;

    [SerializeField]
    private GameObject WinEffect;
    [SerializeField]
    private GameObject LoseEffect;

    [SerializeField]
    float DisplayInjuredEffectRate = 0.2f;

    [SerializeField]
    private UILabel RestEnemy;

    public UISlider HPBar;

    [SerializeField]
    private UISprite HPIcon;

    [SerializeField]
    private UILabel GainHPLabel;

    [SerializeField]
    private UILabel wallText;

    private bool bInitialize = false;

    private int maxUsedEffectSize = 30;
    private int preWallDurability;

    public static bool IsExist
    {
        get { return instance != null; }
    }

    /// <summary>
    /// Plays the gain animation only after Start, when wallValue is not below the slider's current
    /// value and durability did not drop. For example, with preWallDurability 5, new durability 8,
    /// slider 0.4 and wallValue 0.6, it calls ShowGainHP(3). Equal values give ShowGainHP(0).
    /// </summary>
    public void WallValue(float wallValue, int wallDurability)
    {
        if (wallText != null)
        {
            wallText.text = string.Format("{0}", wallDurability);
        }

        if (wallValue >= HPBar.value)
        {
            int dur = wallDurability - preWallDurability;
            if (bInitialize && dur >= 0)
            {
                ShowGainHP(dur);
            }
        }

        HPBar.value = wallValue;
        if (wallValue == 0f)
        {
            // Hides the bar's foreground when empty; Start sets its alpha back to 1.
            HPBar.foregroundWidget.alpha = 0;
        }

        preWallDurability = wallDurability;
    }

    private void Awake()
    {
        // Only the first component becomes the instance; a later one removes itself as a
        // component, not its GameObject.
        if (instance != null)
        {
            Destroy(this);
            return;
        }
        instance = this;

        if(GainHPLabel != null)
        {
            // Stays hidden until ShowGainHP activates it.
            GainHPLabel.gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        bInitialize = true;

        if (WinEffect != null)
        {
            NGUITools.SetLayer(WinEffect.gameObject, LayerSetting.HUDManger);
            WinEffect.SetActive(false);
        }

        if (LoseEffect != null)
        {
            NGUITools.SetLayer(LoseEffect.gameObject, LayerSetting.HUDManger);
            LoseEffect.SetActive(false);
        }

        if(HPBar != null)

        {
            HPBar.foregroundWidget.alpha = 1.0f;
        }
    }

    void OnDisable()
    {
        if (WinEffect != null)
        {
            WinEffect.SetActive(false);
        }

        if (LoseEffect != null)
        {
            LoseEffect.SetActive(false);
        }

        // Ends a pending DelaySkipResult so it cannot claim the event handler after the object is
        // disabled.
        StopAllCoroutines();

        // Releases NGUI's generic event handler only if this object holds it.
        if (UICamera.genericEventHandler == gameObject)
            UICamera.genericEventHandler = null;
    }

    void Destroy()
    {
        if (instance == this)
        {
            instance = null;
        }

        if (UICamera.genericEventHandler == gameObject)
            UICamera.genericEventHandler = null;
    }

    public void Instance_DisplayBattleResult()
    {
        if (WinEffect != null && LoseEffect != null)
        {
            bool isWinningBattle = false;
            // Any state other than Win counts as a loss, as does missing player or battle data.
            if (DatabaseManager.playerData != null && DatabaseManager.playerData.CurrentBattleInfo != null && DatabaseManager.playerData.CurrentBattleInfo.CurrentState == eBattleState.Win)
            {
                isWinningBattle = true;
            }

            WinEffect.SetActive(isWinningBattle);
            LoseEffect.SetActive(!isWinningBattle);
            StartCoroutine(DelaySkipResult());            
        }
        else
        {
            // Without both effects, the result is shown at once.
            ShowBattleResult();
        }
        
    }

    public void ShowBattleResult()
    {
        // Unity's SendMessage calls ClickShowBattleResult on every MonoBehaviour on this
        // GameObject.
        SendMessage("ClickShowBattleResult");       
    }

    IEnumerator DelaySkipResult()
    {
        // Clicks in the first second do not reach OnClick, because the handler is not set yet.
        yield return new WaitForSeconds(1f);

        UICamera.genericEventHandler = gameObject;
        _skipEffectOnClick = false;       
        // Cancelling first leaves at most one automatic skip scheduled.
        this.CancelInvoke("SkipWinorLoseEffectBySomeTime");
        Invoke("SkipWinorLoseEffectBySomeTime", BattleConst.BattleSkipWinorLoseEffectTime);


    }

    void SkipWinorLoseEffectBySomeTime()
    {
        // The flag prevents a second ShowBattleResult after a click has already shown the result.
        if (!_skipEffectOnClick)
        {
            OnClick();
        }
    }

    void OnClick()
    {
        this.CancelInvoke("SkipWinorLoseEffectBySomeTime");
        _skipEffectOnClick = true;
        ShowBattleResult();

        // Releases the handler so later clicks are no longer routed here.
        UICamera.genericEventHandler = null;
    }

    public static void DisplayBattleResult()
    {        
        if (instance != null)
        {
            instance.Instance_DisplayBattleResult();
        }
    }

    public void SetEnemyRestAmount(int restAmount)
    {
        if (RestEnemy != null)
        {
            // AmountFormat turns 3 into "x3".
            RestEnemy.text = string.Format(AmountFormat, restAmount);
        }
    }

    public void CloseResultEffect()
    {
        if (WinEffect != null)
        {
            WinEffect.SetActive(false);
        }

        if (LoseEffect != null)
        {
            LoseEffect.SetActive(false);
        }        
    }

    void ShowGainHP(int AddWallValue)
    {
        if (HPIcon != null)
        {
            TweenScale scale = HPIcon.gameObject.GetComponent<TweenScale>();
            TweenAlpha alpha = HPIcon.gameObject.GetComponent<TweenAlpha>();

            if (scale != null && alpha != null)
            {
                // Scale and alpha are reset before playing, so a repeat gain restarts from the
                // beginning instead of a faded or scaled state.
                scale.transform.localScale = Vector3.one;
                scale.ResetToBeginning();
                scale.PlayForward();

                Color c = HPIcon.color;
                c.a = 1.0f;
                HPIcon.color = c;
                alpha.ResetToBeginning();
                alpha.PlayForward();
            }
        }

        if (GainHPLabel != null)
        {
            GainHPLabel.gameObject.SetActive(true);
            TweenScale scale = GainHPLabel.gameObject.GetComponent<TweenScale>();
            TweenAlpha alpha = GainHPLabel.gameObject.GetComponent<TweenAlpha>();
            TweenPosition position = GainHPLabel.gameObject.GetComponent<TweenPosition>();
            
            if (position != null && alpha != null && scale != null)
            {
                scale.ResetToBeginning();

                GainHPLabel.text = string.Format("+{0}", AddWallValue);

                scale.transform.localScale = Vector3.one;
                scale.PlayForward();

                alpha.ResetToBeginning();
                Color c = GainHPLabel.color;
                c.a = 1.0f;
                GainHPLabel.color = c;
                alpha.PlayForward();

                position.ResetToBeginning();

                // The label starts at the slider thumb's local position, 50 units left of it.
                // Without a thumb, the tween keeps its previous start point.
                if (HPBar != null && HPBar.thumb != null)
                {
                    position.transform.localPosition = HPBar.thumb.transform.localPosition;
                    position.from = new Vector3(position.transform.localPosition.x - 50, position.transform.localPosition.y, position.transform.localPosition.z);
                }

                // Moves the label 40 units up from its start point.
                position.to = new Vector3(position.from.x, position.from.y + 40, position.from.z);
                position.PlayForward();
            }
        }
    }

    public Vector3 HPIconPos 
    {
        get
        {
            // Returns a world-space position, or Vector3.zero when no icon is assigned.
            if (HPIcon != null)
            {
                return HPIcon.transform.position;
            }

            return Vector3.zero;
        }
    }
}
