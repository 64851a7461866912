/*
 * Every public tween builds an apply callback over an eased fraction and hands it to tween, which
 * drives it from 0 through eased values to exactly 1. The GameObject overloads work on a
 * CanvasGroup, and fadeOut also deactivates the object at the end. Nothing runs until a
 * MonoBehaviour starts the returned enumerator, and the time step is Time.deltaTime.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tween coroutines for MonoBehaviour.StartCoroutine. Each sets its start value at once, waits
/// out its delay, eases toward the end value over time, ends exactly on it and then calls onDone.
/// </summary>
public static class Anims
{
    public enum Modes
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        Spring,
        SpringTight
    }

    public enum SlideDir
    {
    }

    public static IEnumerator move(Transform transform, Vector3 from, Vector3 to, float time, float delay, Modes mode, Action onDone = null)
    {
        // LerpUnclamped lets the Spring modes carry the position past `to` and back.
        return tween(time, delay, mode, t => transform.position = Vector3.LerpUnclamped(from, to, t), onDone);
    }

    public static IEnumerator localMove(Transform transform, Vector3 from, Vector3 to, float time, float delay, Modes mode, Action onDone = null)
    {
        return tween(time, delay, mode, t => transform.localPosition = Vector3.LerpUnclamped(from, to, t), onDone);
    }

    public static IEnumerator scale(Transform rectTransform, float scaleMin, float scaleMax, float time, float delay, Modes mode, Action onDone = null, Action<float> onUpdate = null)
    {
        return tween(time, delay, mode, delegate(float t)
        {
            rectTransform.localScale = Vector3.one * Mathf.LerpUnclamped(scaleMin, scaleMax, t);
            if (onUpdate != null)
                onUpdate(t);
        }, onDone);
    }

    public static IEnumerator scale(Transform rectTransform, float scaleFrom, float scale, float time, float delay, Modes mode)
    {
        return Anims.scale(rectTransform, scaleFrom, scale, time, delay, mode, null, null);
    }

    public static IEnumerator fadeIn(Graphic graphic, float time, float delay, Modes mode, Action onDone = null)
    {
        // Alpha always runs from 0 to 1, whatever the current alpha; only the alpha changes, never
        // the colour.
        return tween(time, delay, mode, t => graphic.color = graphic.color.alpha(t), onDone);
    }

    public static IEnumerator fadeOut(Graphic graphic, float time, float delay, Modes mode, Action onDone = null)
    {
        // fadeOut is not itself an iterator, so `from` is read when fadeOut is called, not when
        // the coroutine starts.
        float from = graphic.color.a;
        return tween(time, delay, mode, t => graphic.color = graphic.color.alpha(Mathf.LerpUnclamped(from, 0f, t)), onDone);
    }

    /// <summary>
    /// Fades the object's CanvasGroup, adding one when it has none.
    /// </summary>
    public static IEnumerator fadeIn(GameObject go, float time, float delay, Modes mode, Action onDone = null)
    {
        CanvasGroup group = canvasGroup(go);
        return tween(time, delay, mode, t => group.alpha = t, onDone);
    }

    /// <summary>
    /// Fades the object's CanvasGroup out, then deactivates the object, which gives a pooled
    /// instance back to its pool.
    /// </summary>
    public static IEnumerator fadeOut(GameObject go, float time, float delay, Modes mode, Action onDone = null)
    {
        CanvasGroup group = canvasGroup(go);
        float from = group.alpha;
        // Deactivation comes after the final alpha of 0, and onDone after deactivation.
        return tween(time, delay, mode, t => group.alpha = Mathf.LerpUnclamped(from, 0f, t), delegate
        {
            go.SetActive(false);
            if (onDone != null)
                onDone();
        });
    }

    public static IEnumerator delay(float time, Action onDone)
    {
        // With time 0 the easing loop never runs, so this only waits and then calls onDone.
        return tween(0f, time, Modes.Linear, t => { }, onDone);
    }

    private static CanvasGroup canvasGroup(GameObject go)
    {
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        if (group == null)
            group = go.AddComponent<CanvasGroup>();
        return group;
    }

    private static IEnumerator tween(float time, float delay, Modes mode, Action<float> apply, Action onDone)
    {
        // The start value is applied before the delay, so it is what shows during the wait.
        apply(0f);
        if (delay > 0f)
            yield return new WaitForSeconds(delay);

        // The fraction stays below 1 inside the loop; a time of 0 or less skips straight to the
        // end value. At 1/30 s per frame, a time of 0.3 takes about 9 frames.
        for (float elapsed = 0f; elapsed < time; elapsed += Time.deltaTime)
        {
            apply(ease(mode, elapsed / time));
            yield return null;
        }
        // The loop stops short of 1, so this final call lands exactly on the end value.
        apply(1f);

        if (onDone != null)
            onDone();
    }

    private static float ease(Modes mode, float t)
    {
        switch (mode)
        {
            case Modes.EaseIn:
                return t * t;
            case Modes.EaseOut:
                // EaseOut maps 0.5 to 0.75, fast at first and slow at the end.
                return t * (2f - t);
            case Modes.EaseInOut:
                // EaseInOut is the smoothstep curve: 0.5 stays 0.5, while 0.25 becomes 0.15625.
                return t * t * (3f - 2f * t);
            // Both springs give 0 at t = 0 and 1 at t = 1. At t = 0.5, Spring reaches about 1.18
            // and SpringTight about 1.09, with the cube damping the tight one faster.
            case Modes.Spring:
                // Overshoots and settles in two and a half swings.
                return 1f - Mathf.Cos(t * Mathf.PI * 2.5f) * Mathf.Pow(1f - t, 2f);
            case Modes.SpringTight:
                return 1f - Mathf.Cos(t * Mathf.PI * 1.5f) * Mathf.Pow(1f - t, 3f);
            default:
                return t;
        }
    }
}
