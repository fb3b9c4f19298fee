/*
 * Attribute that attaches a fixed string to whatever it decorates, read back through Value.
 */
using System;

public class StringValue : System.Attribute
{

    private string _value;

    public StringValue(string value)
    {
        _value = value;
    }

    public string Value
    {
        get { return _value; }
    }

}
