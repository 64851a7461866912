/// <summary>
/// Receives the row of the option cell that was selected.
/// </summary>
public interface IOptionCellDelegate
{
	void optionSelected(int row);
}
