using UnityEngine;

/// <summary>
/// Shows a whole number on the UILabel of the same object.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class NumberUI : MonoBehaviour
{
    int mValue;

    public int Value
    {
        get { return mValue; }
        set
        {
            mValue = value;
            GetComponent<UILabel>().text = value.ToString();
        }
    }
}
