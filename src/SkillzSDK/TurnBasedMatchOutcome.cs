using UnityEngine;

namespace SkillzSDK
{
    // NOTE: Keep this enum in sync with the objective c implementation
    public enum TurnBasedMatchOutcome : int
    {
        /// <summary>
        /// Numeric values must match the native SDK side.
        /// </summary>
        Loss = 0,
        Win = 1,
        Draw = 2,
        NoOutcome = 3
    };
}
