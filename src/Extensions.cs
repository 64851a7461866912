/*
 * Small helpers: GameObject activation, a colour with a replaced alpha (used by Anims' fades), and
 * a RectTransform's rectangle in world or screen space.
 */
using UnityEngine;

public static class Extensions
{
    public static void Activate(this GameObject go)
    {
        go.SetActive(true);
    }

    public static void Deactivate(this GameObject go)
    {
        go.SetActive(false);
    }

    public static Color alpha(this Color color, float alpha)
    {
        return new Color(color.r, color.g, color.b, alpha);
    }

    /// <summary>
    /// The world-space rectangle of a RectTransform.
    /// </summary>
    public static Rect worldRect(this Transform transform)
    {
        Vector3[] corners = new Vector3[4];
        ((RectTransform)transform).GetWorldCorners(corners);
        // Corners 0 and 2 are the bottom-left and top-right, which is enough for an unrotated
        // rectangle.
        return Rect.MinMaxRect(corners[0].x, corners[0].y, corners[2].x, corners[2].y);
    }

    public static Rect screenRect(this Transform transform, Camera camera)
    {
        Rect world = transform.worldRect();
        // Only two corners go through the camera, and the screen depth is dropped.
        Vector3 min = camera.WorldToScreenPoint(new Vector3(world.xMin, world.yMin));
        Vector3 max = camera.WorldToScreenPoint(new Vector3(world.xMax, world.yMax));
        return Rect.MinMaxRect(min.x, min.y, max.x, max.y);
    }
}
