/// <summary>
/// Declares start and game-over callbacks, each given an integer visual mode.
/// </summary>
public interface IGameOverCallback {

	void onStartGame(int visualMode);

	void onGameOver(int visualMode);
	
}
