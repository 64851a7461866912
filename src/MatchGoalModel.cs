/// <summary>
/// Goal of the match game, named by its delegate interface only.
/// </summary>
public class MatchGoalModel
{
    public enum ScoreType
    {
    }
}
