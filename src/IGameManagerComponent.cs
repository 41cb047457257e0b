/// <summary>
/// A step that takes the current game state and returns the state to use next.
/// </summary>
public interface IGameManagerComponent
{
	GAME_STATE Update(GAME_STATE gameState);
}
