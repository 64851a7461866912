/// <summary>
/// Is notified when an ad is shown, is hidden or fails.
/// </summary>
public interface IAdDisplayDelegate
{	
	// Delegate
	void adShown();
	void adHidden();
	void adFailed();
}
