/// <summary>
/// Handles save, new-game and exit requests from the game controller.
/// </summary>
public interface IGameControllerDelegate
{	
	// Delegate
	void saveGame();
	void startNewGame();
	void exitGame();
}
