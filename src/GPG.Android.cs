/// <summary>
/// Holds Google Play Games identifiers as string constants. The achievements cover games played
/// (10, 20, 50, 100 and 1000), score milestones from 1k to 4k, a perfect score and a completed
/// game. The two leaderboards track high score and games played. Because the values are const, they
/// are copied into calling code at compile time.
/// </summary>
public static class GPGSIds
{
    public const string achievement_20_games = "ACHIEVEMENT_ID_20_GAMES";
    public const string achievement_10_games = "ACHIEVEMENT_ID_10_GAMES";
    public const string achievement_score_3k = "ACHIEVEMENT_ID_SCORE_3K";
    public const string achievement_score_2k = "ACHIEVEMENT_ID_SCORE_2K";
    public const string achievement_50_games = "ACHIEVEMENT_ID_50_GAMES";
    public const string achievement_score_1k = "ACHIEVEMENT_ID_SCORE_1K";
    public const string achievement_100_games = "ACHIEVEMENT_ID_100_GAMES";
    public const string achievement_perfect_score = "ACHIEVEMENT_ID_PERFECT_SCORE";
    public const string achievement_1000_games = "ACHIEVEMENT_ID_1000_GAMES";
    public const string achievement_score_4k = "ACHIEVEMENT_ID_SCORE_4K";
    public const string achievement_complete_game = "ACHIEVEMENT_ID_COMPLETE_GAME";
    public const string leaderboard_high_score = "LEADERBOARD_ID_HIGH_SCORE";
    public const string leaderboard_games_played = "LEADERBOARD_ID_GAMES_PLAYED";
}
