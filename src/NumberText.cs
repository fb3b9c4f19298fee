using UnityEngine;

/// <summary>
/// A whole number kept with the UILabel of the same object that shows it, as NumberUI does.
/// </summary>
public class NumberText : NumberUI
{
}
