/*
 * Attribute tying an enum member to a class type and a file name, with static helpers that read
 * them back by reflection.
 */
using System;
using System.Reflection;

public class EnumClassValue : Attribute
{
  protected string _fileName;
  protected Type _classType;

  public EnumClassValue(Type classType, string fileName)
  {
    // Stored lowercased, so the file name comes out in the same case whatever case the attribute
    // was written in.
    this._fileName = fileName.ToLower();
    this._classType = classType;
  }

  public EnumClassValue(Type classType)
  {
    this._fileName = string.Empty;
    this._classType = classType;
  }

  public EnumClassValue()
  {
  }

  public string FileName => this._fileName;

  public Type ClassType => this._classType;

  public static string GetFileName(Enum value)
  {
    string fileName = null;
    EnumClassValue result = null;
    if (EnumClassValue.Retrieve(value, out result))
      fileName = result.FileName;
    return fileName;
  }

  public static Type GetClassType(Enum value)
  {
    Type classType = null;
    EnumClassValue result = null;
    if (EnumClassValue.Retrieve(value, out result))
      classType = result.ClassType;
    return classType;
  }

  /// <summary>
  /// Looks up the field named after the enum value and takes its first EnumClassValue. A member
  /// without one gives false and null output, which GetFileName and GetClassType return as null.
  /// </summary>
  private static bool Retrieve(Enum value, out EnumClassValue output)
  {
    output = null;
    Type type = value.GetType();
    FieldInfo field = type.GetField(value.ToString());
    EnumClassValue[] attributes = field.GetCustomAttributes(typeof (EnumClassValue), false) as EnumClassValue[];
    if (attributes.Length <= 0)
      return false;
    output = attributes[0];
    return true;
  }
}
