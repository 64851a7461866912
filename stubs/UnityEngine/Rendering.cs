// Stand-in of the Unity engine (not Unity's code): Camera, CanvasGroup and Sprite, enough for the game's scripts to run under .NET.
namespace UnityEngine
{
    /// <summary>Nothing is drawn: screen and world space are the same.</summary>
    public class Camera : Behaviour
    {
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(pos, Vector3.forward);
        }
    }

    public class CanvasGroup : Behaviour
    {
        private float alphaValue = 1f;

        /// <summary>Clamped to 0..1 on set.</summary>
        public float alpha
        {
            get => alphaValue;
            set => alphaValue = Mathf.Clamp01(value);
        }
    }

    public class Sprite : Object
    {
    }
}
