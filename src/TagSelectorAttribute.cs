using UnityEngine;

/// <summary>
/// Shows a string field as a tag picker in the inspector (the drawer is editor-only).
/// </summary>
public class TagSelectorAttribute : PropertyAttribute
{
}
