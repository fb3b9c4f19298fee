/*
 * Exposes one read-only bool, isSingletonObject, that can be seen only inside this assembly.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

internal interface ISingletonMonoBehaviour
{
    System.Boolean isSingletonObject { get; }
}
