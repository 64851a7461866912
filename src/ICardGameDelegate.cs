/// <summary>
/// Callbacks for card input; the bool results tell the view whether the action was accepted.
/// </summary>
public interface ICardGameDelegate
{
    //Button the mouse, or touch the screen.
    bool pickupCard(PlayingCard card, bool forced = false);

    //Let the mouse/finger off without more.
    void dropCard(PlayingCard card, bool onlyToParent = false);

    //Move the card while the mouse (mouse down) or finger (touch) is still down.
    void dragCard(PlayingCard card);

    //= mouse click or finger touch and lift (without drag)
    bool tapCard(PlayingCard card);
}
