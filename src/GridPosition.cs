/// <summary>
/// A cell of a board: column and row, from 0.
/// </summary>
public struct GridPosition
{
    public int col;
    public int row;

    public GridPosition(int col, int row)
    {
        this.col = col;
        this.row = row;
    }
}
