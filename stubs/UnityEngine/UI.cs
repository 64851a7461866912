// Stand-in of the Unity engine (not Unity's code): UI graphics, text and buttons (UnityEngine.UI, TMPro), enough for the game's scripts to run under .NET.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>Listeners are added at run time, so a clone starts with none.</summary>
        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            onClick = new ButtonClickedEvent();
        }

        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();

            public void AddListener(Action call)
            {
                listeners.Add(call);
            }

            /// <summary>Calls the listeners in the order added.</summary>
            public void Invoke()
            {
                foreach (Action call in listeners.ToArray())
                {
                    call();
                }
            }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text { get; set; } = "";
    }
}
