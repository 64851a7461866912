/*
 * Pairs a Unity color with one of five marble color names for serialization.
 */
using UnityEngine;

[System.Serializable]
public enum MarbleColor
{
    yellow, red, green, blue, white
}

[System.Serializable]
public struct NamedColor
{
	public Color color;
	public MarbleColor name;
}
