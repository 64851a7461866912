using UnityEngine;

/// <summary>
/// Colours of the current theme.
/// </summary>
public static class ColorController
{
    public static Color textPrimary()
    {
        return Colors.white();
    }
}
