/*
 * Shows one upgrade option: Upgrade_Available switches between an available and an unavailable
 * object, and the level, cost and required level live in NumberText labels. Each number property
 * reads back from its label, returns 0 when the label is unassigned and ignores writes in that
 * case.
 */
using UnityEngine;

public class UpgradeComponent : MonoBehaviour 
{
    [SerializeField]
    private GameObject Upgrade_AvailableObject;
    [SerializeField]
    private GameObject Upgrade_UnavailableObject;

    [SerializeField]
    private NumberText CostLabel;
    [SerializeField]
    private NumberText LVLabel;
    [SerializeField]
    private NumberText RequireLabel;
    
    private bool _upgrade_Available;

    /// <summary>
    /// The setter switches the two objects to opposite states, so exactly one is active when both
    /// are assigned; the getter returns the stored flag without checking them.
    /// </summary>
    public bool Upgrade_Available 
    {
        get
        {
            return _upgrade_Available;
        }

        set
        {
            _upgrade_Available = value;
            if (Upgrade_AvailableObject != null)
            {
                Upgrade_AvailableObject.SetActive(_upgrade_Available);
            }
            if (Upgrade_UnavailableObject != null)
            {
                Upgrade_UnavailableObject.SetActive(!_upgrade_Available);
            }
        }
    }

    /// <summary>
    /// The label is the only storage, so the value read back is whatever NumberText.Value returns
    /// after the last write.
    /// </summary>
    public int CurrentLevel
    {
        get
        {
            if (LVLabel != null)
            {
                return LVLabel.Value;
            }
            return 0;
        }

        set
        {
            if (LVLabel != null)
            {
                LVLabel.Value = value;
            }
        }
    }

    public int Cost
    {
        get
        {
            if (CostLabel != null)
            {
                return CostLabel.Value;
            }
            return 0;
        }

        set
        {
            if (CostLabel != null)
            {
                CostLabel.Value = value;
            }
        }
    }

    public int RequireLevel 
    {
        get
        {
            if (RequireLabel != null)
            {
                return RequireLabel.Value;
            }
            return 0;
        }

        set
        {
            if (RequireLabel != null)
            {
                RequireLabel.Value = value;
            }
        }
    }
}
