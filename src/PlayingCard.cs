/// <summary>
/// Records what uncovered a tile: the player, the game itself or a bomb.
/// </summary>
public enum EnumRevealedBy
{
    Player,
    Game,
    Bomb
}

/// <summary>
/// Explicit values keep stored numbers stable if members are reordered.
/// </summary>
public enum EnumTileState
{
    Default = 0,
    Flagged = 1,
    Revealed = 2,
    Bombed = 3
}

/// <summary>
/// Card of the card game, named by its delegate interface only.
/// </summary>
public class PlayingCard
{
}
