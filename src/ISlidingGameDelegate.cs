/// <summary>
/// Lets a sliding grid begin, continue and end a drag, with beginDrag returning a bool. It also
/// reports spawn, merge and high-value scores by value and position.
/// </summary>
public interface ISlidingGameDelegate
{
    /* Delegate methods
     */
    bool beginDrag(SlidingGameGrid grid);
    void dragGrid(SlidingGameGrid grid);
    void dropGrid(SlidingGameGrid grid);

    void scoreSpawn(int value, UnityEngine.Vector3 pos);
    void scoreMerge(int value, UnityEngine.Vector3 pos);
    void scoreHighValue(int value, UnityEngine.Vector3 pos);
}
