/*
 * Keeps one battle item button's count and usable flag, and shows the count on a label as "x"
 * followed by the number. Disabling the component greys the visuals and turns off the click
 * collider, and enabling it turns them back on. Setting the count to zero or below disables the
 * component. SetItemInfo fills the button, and UseItem spends one item and replays the use effect.
 */
using UnityEngine;

public class BattleItem : MonoBehaviour
{
    private BoxCollider2D _collider;

    public UISprite background;
    public UILabel ItemNumber;
    public UISprite ItemSprite;
    public GameObject _useEffect;
    
    private bool _canUse = false;
    private int _itemCount = 0;

    #region Property
    public bool CanUse
    {
        // An item is usable only when the flag is set and at least one item is left, so a zero
        // count blocks use even if the flag is true.
        get { return _canUse && _itemCount > 0; }
        set { _canUse = value; }
    }
    public int ItemID { get; set; }
    public int UserItemID { get; set; }
    public int ItemCount
    {
        get { return _itemCount; }
        set
        {
            _itemCount = value;
            // Every count change goes through here, so the label refreshes and a count of zero or
            // less disables the button.
            UpdateLabelUnmber();
        }
    }
    #endregion

    #region MonoBehaviour Method
    void Awake()
    {
        _collider = gameObject.GetComponent<BoxCollider2D>();
    }

    void Start () {}
    #endregion

    public void SetItemInfo(int itemID, int userItemID, int itemCount, bool canUse)
    {
        ItemID = itemID;
        UserItemID = userItemID;
        if (itemCount > 0)
        {
            // Enabling happens before the count is assigned; for a count of 0 the button is not
            // re-enabled, and the count setter then disables it.
            this.enabled = true;
        }
        ItemCount = itemCount;
        _canUse = canUse;
    }

    private void UpdateLabelUnmber()
    {
        if (ItemNumber != null)
        {
            ItemNumber.text = string.Format("x{0}", _itemCount);
        }
        
        //禁用物品的按鈕
        if (_itemCount <= 0)
        {
            // A negative count is clamped to 0 in the field.
            _itemCount = 0;
            // Disabling the component runs OnDisable, which greys the button and turns off its
            // collider.
            this.enabled = false;
        }
    }

    private void OnEnable()
    {
        if (background != null)
        {
            background.color = Color.white;
        }

        if (_collider != null)
        {
            _collider.enabled = true;
        }

        if(ItemNumber != null)
        {
            ItemNumber.color = Color.white;
        }

        if(ItemSprite != null)
        {
            ItemSprite.color = Color.white;
        }
    }

    private void OnDisable()
    {
        if(background != null)
        {
            background.color = Color.grey;
        }

        if (_collider != null)
        {
            _collider.enabled = false;
        }

        if (ItemNumber != null)
        {
            ItemNumber.color = Color.grey;
        }

        if (ItemSprite != null)
        {
            ItemSprite.color = Color.grey;
        }
    }

    public void UseItem()
    {
        if (CanUse == false)
        {
            return;
        }

        // This goes through the ItemCount setter, so spending the last item updates the label and
        // disables the button.
        ItemCount -= 1;

        if(_useEffect != null)
        {
            // The true argument includes inactive children, so particles left over in a hidden
            // effect are cleared too.
            ParticleSystem[] particleSystems = this.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particleSystems.Length; ++i)
            {
                particleSystems[i].Clear();
            }
            if (_useEffect.activeSelf)
            {             
                // Turning the effect off and back on restarts it even when it is already showing.
                _useEffect.SetActive(false);
            }
            _useEffect.SetActive(true);
        }
    }
}
