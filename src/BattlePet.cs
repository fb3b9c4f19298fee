/*
 * Drives a battle pet's Animator by setting two triggers on each change: one for the body state
 * and one for the eye expression. Idle and Walk pick a random blink, while Attack, Hurt and Cheer
 * use fixed expressions. FixedUpdate sends the pet back to Idle once an attack animation reaches a
 * state tagged "End". The class also loads two skill effects from an asset bundle. OnSkillReady
 * shows them, and OnSkillEmpty hides them and plays a skill attack. InitialSkillReadyEffect has to
 * run first, or the ready and empty calls do nothing.
 */
using UnityEngine;

public class BattlePet : MonoBehaviour
{
    protected Animator _animator;

    /// <summary>
    /// The current body state. Its enum name is used as the Animator trigger name.
    /// </summary>
    private eBattlePetAnimationState _state;
    /// <summary>
    /// The current eye expression. It is sent as a second trigger with every state change.
    /// </summary>
    private eBattlePetAnimationState_Eye _eye;
    private BoxCollider2D _boxCollider;

    private GameObject _skillReadyGo = null;
    private GameObject _skillHintGo = null;

    /// <summary>
    /// Guards OnSkillReady and OnSkillEmpty so each runs only once per ready/empty cycle.
    /// </summary>
    private bool bSkillReady = false;

    #region MonoBehaviour Method
    void Awake()
    {
        //基礎資料設定
        _animator = this.GetComponentInChildren<Animator>();

        _skillReadyGo = null;
        _skillHintGo = null;
        bSkillReady = false;
    }

    void Start () {}

    #endregion

    #region Pets Action

    public void Idle()
    {
        _state = eBattlePetAnimationState.Idle;
        RandomBlink();
        Action();
    }

    public void Walk()
    {
        _state = eBattlePetAnimationState.Walk;
        RandomBlink();
        Action();
    }

    public void Attack(bool skillAttack)
    {
        _state = eBattlePetAnimationState.Attack;
        _eye = eBattlePetAnimationState_Eye.Exp_Anger;

        if(skillAttack)
        {
            AudioController.Play(BattleConst.PetSkillSoundName);
        }
        else
        {
            AudioController.Play(BattleConst.PetAttackSoundName);
        }
        
        Action();
    }

    void FinishAttack()
    {

    }

    public void Hurt()
    {
        _state = eBattlePetAnimationState.Hurt;
        _eye = eBattlePetAnimationState_Eye.Exp_Dizzy;
        Action();

    }

    public void Cheer()
    {
        _state = eBattlePetAnimationState.Cheer;
        _eye = eBattlePetAnimationState_Eye.Exp_Cheer;
        Action();
    }
    #endregion

    #region MonoBehavour Action
    void FixedUpdate()
    {
        if (_animator != null)
        {
            if (_state == eBattlePetAnimationState.Attack)
            {
                // This check runs only while the state is Attack. Idle changes the state, so Idle
                // is triggered once per attack, not every physics step.
                if (_animator.GetCurrentAnimatorStateInfo(0).IsTag("End"))
                {
                    Idle();
                }
            }          
        }
    }
    #endregion

    void RandomBlink()
    {
        // Random.Range with ints leaves out the upper bound, so the result is 1, 2 or 3 and one of
        // the three blinks is always chosen.
        int blinkStyle = Random.Range(1, 4);

        if (blinkStyle == 1)
        {
            _eye = eBattlePetAnimationState_Eye.Exp_Blink_Slow;
        }
        else if (blinkStyle == 2)
        {
            _eye = eBattlePetAnimationState_Eye.Exp_Blink_Double;
        }
        else if (blinkStyle == 3)
        {
            _eye = eBattlePetAnimationState_Eye.Exp_Blink_Quick;
        }
    }

    /// <summary>
    /// Action is the function that make the animation transfer between states.
    /// 
    /// In the Animator of this model, you can see there is a Trigger for each state. 
    /// We can set a trigger and the animator will know which animation is next.
    /// </summary>
    void Action()
    {
        if (_animator != null)
        {
            // The Animator must have trigger parameters named exactly like these enum values.
            string trigger = _state.ToString();
            string eye = _eye.ToString();

            // Both triggers are set on every call, so the body animation and the eye expression
            // change together.
            _animator.SetTrigger(trigger);
            _animator.SetTrigger(eye);
        }
    }

    public void InitialSkillReadyEffect(string skillReadyName, string skillHintName, Color hintColor)
    {
        GameObject skillReadyEffect = AssetBundleManager.Instance.GetAssetBundleMainAsset("battle_effect", skillReadyName, typeof(GameObject)) as GameObject;       
        GameObject skillHintEffect = AssetBundleManager.Instance.GetAssetBundleMainAsset("battle_effect", skillHintName, typeof(GameObject)) as GameObject;

        // If either effect asset is missing, neither one is instantiated; both fields stay null
        // and the skill-ready calls return early.
        if(skillReadyEffect == null || skillHintEffect == null)
        {
            return;
        }

        _skillReadyGo = GameObject.Instantiate(skillReadyEffect) as GameObject;
        SimpleEffectPlayer skillReadyPlayer = _skillReadyGo.GetComponent<SimpleEffectPlayer>();
        // Parenting, placement and hiding happen only when the prefab has no SimpleEffectPlayer of
        // its own; a prefab that has one stays unparented and as instantiated.
        if(skillReadyPlayer == null)
        {
            skillReadyPlayer = _skillReadyGo.AddComponent<SimpleEffectPlayer>();
            skillReadyPlayer.transform.parent = this.transform;
            // The ready effect sits at the pet's origin with z at -2; the hint effect below is
            // placed one unit higher.
            skillReadyPlayer.transform.localPosition = new Vector3(0,0,-2);
            skillReadyPlayer.transform.localScale = Vector3.one;
            skillReadyPlayer.Stop();
            skillReadyPlayer.gameObject.SetActive(false);
        }
        skillReadyEffect = null;

        _skillHintGo = GameObject.Instantiate(skillHintEffect) as GameObject;
        SimpleEffectPlayer skillHintPlayer = _skillHintGo.GetComponent<SimpleEffectPlayer>();
        if (skillHintPlayer == null)
        {
            skillHintPlayer = _skillHintGo.AddComponent<SimpleEffectPlayer>();
            skillHintPlayer.transform.parent = this.transform;
            skillHintPlayer.transform.localPosition = new Vector3(0, 1, -2);
            skillHintPlayer.transform.localScale = Vector3.one;
            skillHintPlayer.Stop();

            ParticleSystem particle = HelpTools.GetComponentInChildren<ParticleSystem>(_skillHintGo, true);
            if(particle != null)
            {
                // Tints the first particle system found under the hint effect with the caller's
                // colour.
                particle.startColor = hintColor;
            }            

            skillHintPlayer.gameObject.SetActive(false);
        }
        skillHintEffect = null;
    }

    public void OnSkillReady()
    {
        // This returns early when the effects were never created or when the ready state is
        // already showing.
        if(_skillReadyGo == null || _skillHintGo == null || bSkillReady == true)
        {
            return;
        }

        SimpleEffectPlayer skillReadyPlayer = _skillReadyGo.GetComponent<SimpleEffectPlayer>();
        if(skillReadyPlayer != null)
        {
            skillReadyPlayer.gameObject.SetActive(true);
            skillReadyPlayer.Play();
        }
        SimpleEffectPlayer skillHintPlayer = _skillHintGo.GetComponent<SimpleEffectPlayer>();
        if (skillHintPlayer != null)
        {
            skillHintPlayer.gameObject.SetActive(true);
            skillHintPlayer.Play();
        }

        bSkillReady = true;
    }

    public void OnSkillEmpty()
    {
        if (_skillReadyGo == null || _skillHintGo == null || bSkillReady == false)
        {
            return;
        }

        SimpleEffectPlayer skillReadyPlayer = _skillReadyGo.GetComponent<SimpleEffectPlayer>();
        if (skillReadyPlayer != null)
        {
            skillReadyPlayer.Stop();
            skillReadyPlayer.gameObject.SetActive(false);
        }
        SimpleEffectPlayer skillHintPlayer = _skillHintGo.GetComponent<SimpleEffectPlayer>();
        if (skillHintPlayer != null)
        {
            skillHintPlayer.Stop();
            skillHintPlayer.gameObject.SetActive(false);
        }

        bSkillReady = false;

        // Spending the charge also starts the skill attack animation and plays the skill sound.
        Attack(true);
    }
}
