/*
 * Sets which way a binding copies values and which side supplies the first value.
 */
using UnityEngine;

public enum NguiBindingDirection
{
    TwoWay,
    ModelToViewOnly,
    ViewToModelOnly
}

public enum NguiBindingInitialValue
{
    TakeFromModel,
    TakeFromView
}
