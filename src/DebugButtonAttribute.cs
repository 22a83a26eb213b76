/*
 * Inspector attribute that carries a description for a debug button.
 */
using UnityEngine;

public class DebugButtonAttribute : PropertyAttribute
{
    public string description;

    public DebugButtonAttribute(string Description)
    {
        description = Description;
    }
}
