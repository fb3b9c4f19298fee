/*
 * Plays a combo counter popup. PlayEffect stores the count, aims a child position tween between
 * two world points and restarts it, pushes the count into the number sprite, and fires an animator
 * trigger chosen by how many digits the count has. Awake must run first, because it caches the
 * tween and the animator that sits on the sprite's object.
 */
using UnityEngine;

public class ComboDisplayEffect : MonoBehaviour {

    [SerializeField]
    private Number2DSprite _number2dSprite;
    private Animator _animator;
    private TweenPosition _tweenPosition;
    private int _comboValue;

    public int Value 
    {
        get { return _comboValue; }
        set { _comboValue =value; }
    }

    void Awake()
    {
        _tweenPosition = HelpTools.GetComponentInChildren<TweenPosition>(this,true);
        if (_number2dSprite != null)
        {
            _animator = _number2dSprite.gameObject.GetComponent<Animator>();
        }
    }

    public void PlayEffect(int comboCount, Vector3 startWorldPosition, Vector3 endWorldPosition)
    {
        _comboValue = comboCount;

        if (_tweenPosition != null)
        {
            // The tween's from and to are taken in the parent's space, so world points are
            // converted first; with no parent, world and local coincide and the points go in as
            // given.
            if (_tweenPosition.transform.parent == null)
            {
                _tweenPosition.from = startWorldPosition;
                _tweenPosition.to = endWorldPosition;
            }
            else
            {
                // transform to local coordinate
                _tweenPosition.from = _tweenPosition.transform.parent.InverseTransformPoint(startWorldPosition);
                _tweenPosition.to = _tweenPosition.transform.parent.InverseTransformPoint(endWorldPosition);
            }

        }

        if (_tweenPosition != null)
        {
            _tweenPosition.ResetToBeginning();
            _tweenPosition.PlayForward();
        }

        if (_number2dSprite != null)
        {
            _number2dSprite.Value = _comboValue;
        }

        if (_animator != null)
        {
            // Example: 7 fires Combo_00, 42 fires Combo_01 and 150 fires Combo_02; zero and
            // negative counts also fall into Combo_00.
            if (_comboValue < 10)
            {
                _animator.SetTrigger("Combo_00");
            }
            else if (_comboValue < 100)
            {
                _animator.SetTrigger("Combo_01");
            }
            else
            {
                _animator.SetTrigger("Combo_02");
            }
        }
    }
}
