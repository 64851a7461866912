/*
 * Lets bubble pieces call back into the game for firing, collisions, bounces, drops, removals, a
 * full grid and input gating. getValidGridPos reports success through its bool result and the
 * position through its out parameter.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IBubbleGameDelegate
{
    void processCombinations(Dictionary<BubbleShape, Vector3> shapes);
    bool fireBubble(BubbleShape shape, Vector3 dir);
    void bubbleCollided(BubbleShape shape, BubbleShape otherShape, Vector3 moveDelta);
    void bubbleBounced(BubbleShape shape, bool wall = true);
    void dropShape(BubbleShape shape, int row, int col);
    void killShape(BubbleShape shape);
    void gridFilled();
    bool isInputActive();
    bool allowInputResume();
    bool getValidGridPos(BubbleShape shape, out Vector2 gridPos);
}
