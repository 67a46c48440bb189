using System;
using UnityEngine;

/// <summary>
/// Add button to call functions in the Unity Inspector
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
public sealed class ButtonAttribute : PropertyAttribute
{
    /// <summary>
    /// Function names the method to call, Name is the button label, and Parameters are passed to
    /// the call.
    /// </summary>
    public string Function { get; private set; }
    public string Name { get; private set; }
    public object[] Parameters { get; private set; }

    /// <summary>
    /// Constructor for the button attribute
    /// </summary>
    /// <param name="function">Name of the function to invoke</param>
    /// <param name="name">Name of the button</param>
    /// <param name="parameters">Function parameters</param>
    public ButtonAttribute(string function, string name, params object[] parameters)
    {
        Function = function;
        Name = name;
        Parameters = parameters;
    }
}
