/*
 * Shows one tower's name beside a toggle; checking or unchecking it adds or removes the tower's
 * data in IntoBattleDataHolder.
 */
using UnityEngine;

public class TowerUIData : MonoBehaviour {
    public UILabel NameLabel;
    public UIToggle CheckToggle;
    public UILabel ToggleLabel;

    TowerData _data;

    string Name
    {
        set
        {
            NameLabel.text = value;
        }
    }

    private void ToggleChanged()
    {
        // UIToggle.current is the toggle raising onChange; the data used is whatever SetData last
        // stored.
        bool isChecked = UIToggle.current.value;
        if (isChecked)
        {
            IntoBattleDataHolder.AddTower(_data);
        }
        else
        {
            IntoBattleDataHolder.RemoveTower(_data);
        }
    }

    void Awake()
    {
        EventDelegate.Add(CheckToggle.onChange, ToggleChanged);
    }

	void Start () {
	    
	}
	
	void Update () {
	
	}

    /// <summary>
    /// A null argument is ignored, and the previous data and name stay.
    /// </summary>
    public void SetData(TowerData data)
    {
        if (data != null)
        {
            _data = data;
            Name = DataTableManager.GetString(_data.NAME);
        }
    }
}
