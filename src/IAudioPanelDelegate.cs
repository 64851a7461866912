/// <summary>
/// Is told when the audio panel has been shown or hidden.
/// </summary>
public interface IAudioPanelDelegate
{	
	/* Delegate methods
	 */
	void audioPanelShown();
	void audioPanelHidden();
}
