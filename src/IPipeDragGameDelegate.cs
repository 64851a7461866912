using UnityEngine;

/// <summary>
/// Drag contract for pipe pieces; pickupShape returns whether the piece was taken.
/// </summary>
public interface IPipeDragGameDelegate
{
    // Button the mouse, or touch the screen.
    bool pickupShape(PipeShape shape, bool forced = false);

    // Let the mouse/finger off without more.
    void dropShape(PipeShape shape);

    // Move the piece while the mouse (mouse down) or finger (touch) is still down.
    void dragShape(PipeShape shape);

    // Move the shape along the path to lead under the game board
    PipeShape exitShape(PipeShape shape, Vector2 gridPos, Anims.SlideDir exitDir, out Vector2 nextGridPos, out bool stopFill);
}
