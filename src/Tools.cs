using UnityEngine;

public static class Tools
{
    /// <summary>
    /// How long an effect waits so that it starts at least minTime after the one before;
    /// lastTime keeps when that last effect starts.
    /// </summary>
    public static float getDelayTime(ref float lastTime, float minTime)
    {
        float delay = Mathf.Max(lastTime + minTime - Time.timeSinceLevelLoad, 0f);
        lastTime = Time.timeSinceLevelLoad + delay;
        return delay;
    }
}
