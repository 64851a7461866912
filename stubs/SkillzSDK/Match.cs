// Stand-in of the Skillz tournament service (not its code): the match a host starts, written from
// the game's callers.
using System.Collections.Generic;

namespace SkillzSDK
{
    /// <summary>
    /// A tournament match: its entry fee, in cash or in points, and the rules the game is played by.
    /// </summary>
    public class Match
    {
        public bool? IsCash;
        public float? EntryCash;
        public int? EntryPoints;
        public Dictionary<string, string> MatchRules = new Dictionary<string, string>();
    }
}
