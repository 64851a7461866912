/// <summary>
/// Piece of another game, named by its delegate interface only.
/// </summary>
public class GolfBall
{
}
