using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// A full-screen blocker in one colour that covers the scene while the app leaves it.
/// </summary>
public class TransitionView : MonoBehaviour
{
    /// <summary>
    /// Fades the blocker in, then calls onDone.
    /// </summary>
    public static void ShowBlocker(Color color, Action onDone)
    {
        Show(color, true, onDone);
    }

    public static void LoadScene(bool animated, string sceneName, Color color)
    {
        Show(color, animated, delegate { SceneManager.LoadScene(sceneName); });
    }

    private static void Show(Color color, bool animated, Action onDone)
    {
        var go = new GameObject("TransitionBlocker");
        var blocker = go.AddComponent<Image>();
        blocker.color = color;
        var view = go.AddComponent<TransitionView>();

        if (animated)
            view.StartCoroutine(Anims.fadeIn(blocker, 0.3f, 0f, Anims.Modes.EaseIn, onDone));
        else
            onDone();
    }
}
