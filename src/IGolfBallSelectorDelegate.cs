/// <summary>
/// Receives the index of the golf ball the player picked.
/// </summary>
public interface IGolfBallSelectorDelegate
{
    /* Delegate methods
     */
    void ballSelected(int index);
}
