/// <summary>
/// Receives the result of an action sheet: a chosen option index or a cancellation.
/// </summary>
public interface IActionSheetDelegate {
	
	// Delegate methods
	void actionSheetSelected(int index);
	void actionSheetCanceled();
}
