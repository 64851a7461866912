// Stand-in of the Unity engine (not Unity's code): the inspector attributes of Sirenix.OdinInspector, enough for the game's scripts to run under .NET.
using System;

namespace Sirenix.OdinInspector
{
    /// <summary>Inspector layout only; no effect here.</summary>
    public class FoldoutGroupAttribute : Attribute
    {
        public FoldoutGroupAttribute(string groupName)
        {
        }
    }

    /// <summary>Inspector layout only; no effect here.</summary>
    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string title)
        {
        }
    }
}
