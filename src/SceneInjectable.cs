using System;
using UnityEngine;

/// <summary>
/// Marks a type whose first scene component is registered for injection.
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
public class SceneInjectable : System.Attribute 
{
    //This is just a marker attribute
}
