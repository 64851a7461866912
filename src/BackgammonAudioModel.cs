using UnityEngine;

/// <summary>
/// Sounds of the board games: buttons, piece selection and placement, and the end of a game.
/// </summary>
public class BackgammonAudioModel : AudioModel
{
    public AudioClip buttonTapped;
    public AudioClip stackSelect;
    public AudioClip playerCheckPlaced;
    public AudioClip timesUp;
    public AudioClip gameDoneTimeout;
    public AudioClip gameDoneNoMoves;
    public AudioClip gameDoneManual;
    public AudioClip gameDoneComplete;
}
