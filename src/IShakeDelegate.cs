/// <summary>
/// Notified when a shake gesture is picked up.
/// </summary>
public interface IShakeDelegate {
	
	// Delegate methods
	void shakeActivated();
}
