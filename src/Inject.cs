using System;
using UnityEngine;

/// <summary>
/// Marks a field filled from the shared links on each scene load.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class Inject : System.Attribute 
{
    //This is just a marker attribute
}
