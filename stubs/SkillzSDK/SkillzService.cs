// Stand-in of the Skillz tournament service (not its code): a host starts a match on the game's
// SkillzMatchDelegate, and the game reports its score, which is printed.
using System;

namespace SkillzSDK.Internal.API
{
    public static class SkillzService
    {
        public static Match CurrentMatch;
        public static int? ReportedScore;

        public static void StartMatch(SkillzMatchDelegate matchDelegate, Match match)
        {
            CurrentMatch = match;
            ReportedScore = null;
            matchDelegate.matchWillBegin(match);
        }

        /// <summary>
        /// Takes the score of the match in progress and ends the match.
        /// </summary>
        public static void ReportScore(int score)
        {
            ReportedScore = score;
            CurrentMatch = null;
            Console.WriteLine("[skillz] score reported: " + score);
        }
    }
}
