using UnityEngine;

/// <summary>
/// A whole number kept with the UILabel of the same object that shows it.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class NumberText : MonoBehaviour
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
