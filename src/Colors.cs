using UnityEngine;

/// <summary>
/// The palette shared by the games.
/// </summary>
public static class Colors
{
    public static Color white() { return new Color(1f, 1f, 1f); }
    public static Color black() { return new Color(0f, 0f, 0f); }
    public static Color red() { return new Color(0.9f, 0.1f, 0.1f); }
    public static Color redLt() { return new Color(1f, 0.4f, 0.4f); }
    public static Color orange() { return new Color(1f, 0.6f, 0.1f); }
    public static Color green() { return new Color(0.2f, 0.8f, 0.3f); }

    // Saturation and value drawn anew on each read, for colours that vary a little each time.
    public static float randomSat { get { return Random.Range(0.6f, 0.9f); } }
    public static float randomVal { get { return Random.Range(0.8f, 1f); } }
}
