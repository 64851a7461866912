using UnityEngine;

/// <summary>
/// Marks the root canvas of a scene, the window that effects are kept inside.
/// </summary>
public class SmartCanvas : MonoBehaviour
{
}
