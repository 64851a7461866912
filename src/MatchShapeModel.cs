/// <summary>
/// Tile of the match game, named by its delegate interface only.
/// </summary>
public class MatchShapeModel
{
    public enum PowerupType
    {
    }

    public enum Type
    {
    }
}
