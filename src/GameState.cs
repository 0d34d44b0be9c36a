/// <summary>
/// The state of one game session; GameLogic.ResetGameState replaces it when a scene is loaded.
/// </summary>
public class GameState
{
}
