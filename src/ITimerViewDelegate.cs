/// <summary>
/// Receives a time warning from the timer, given as minutes and seconds.
/// </summary>
public interface ITimerViewDelegate {
	void warnTime (int mins, int secs);
}
