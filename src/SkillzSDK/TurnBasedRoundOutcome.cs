namespace SkillzSDK
{


    // NOTE: KEEP THIS ENUM IN SYNC WITH OBJC HEADERS!!!
    public enum TurnBasedRoundOutcome : int
    {
        /// <summary>
        /// Numeric values must match the native SDK headers.
        /// </summary>
        Loss = 0,
        Win = 1,
        Draw = 2,
        NoOutcome = 3
    };
}
