/*
 * Runs the bound command with no arguments, or does nothing when none is bound.
 */
using UnityEngine;

public class PartyOnUseCommandBinding : NguiCommandBinding
{
    public void UseCommand()
    {
        if(_command == null)
        {
            return;
        }
        _command.DynamicInvoke(new object[0]);
    }
}
