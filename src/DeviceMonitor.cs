using UnityEngine;

/// <summary>
/// Asks for the high frame rate while animations play.
/// </summary>
public static class DeviceMonitor
{
    // Time.time until which the high frame rate is wanted.
    public static float highFPSUntil;

    public static void highFPS(float duration = 1f)
    {
        highFPSUntil = Mathf.Max(highFPSUntil, Time.time + duration);
    }
}
