/*
 * Lets the match board ask whether to update or accept input, and report tile selection, taps,
 * swaps and hints by grid cell.
 */
using UnityEngine;

public interface IMatchGameDelegate
{
    bool shouldBoardUpdate();
    bool isMatchInputActive();
    bool useTileSwapInput();
    void selectTile(Vector2Int cell);
    void tapTile(Vector2Int cell);
    void swapStarted();
    bool swapFinished(Vector2Int cellA, Vector2Int cellB);
    void swapReverseFinished();
    void showHintTiles();
}
