using System.Collections.Generic;
using SkillzSDK.Internal.API;

/// <summary>
/// The tournament match the game is played in, if any.
/// </summary>
public static class MultiplayerModel
{
    public static bool IsMatchInProgress()
    {
        return SkillzService.CurrentMatch != null;
    }

    public static Dictionary<string, string> GetMatchRules()
    {
        return IsMatchInProgress() ? SkillzService.CurrentMatch.MatchRules : null;
    }

    public static void ReportScore(int score)
    {
        SkillzService.ReportScore(score);
    }
}
