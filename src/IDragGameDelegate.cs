/// <summary>
/// The same input contract as the card game, but for draggable shapes.
/// </summary>
public interface IDragGameDelegate 
{
    //Button the mouse, or touch the screen.
    bool pickupShape(DraggableShape shape, bool forced = false);

    //Let the mouse/finger off without more.
    void dropShape(DraggableShape shape, bool onlyToParent = false);

    //Move the piece while the mouse (mouse down) or finger (touch) is still down.
    void dragShape(DraggableShape shape);

    //= mouse click or finger touch and lift (without drag)
    bool tapShape(DraggableShape shape);
}
