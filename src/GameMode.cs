/// <summary>
/// The names of GameManager.gameMode, used through ToString().
/// </summary>
public enum GameMode
{
    BeforeGame,
    InGame,
    EndGame
}
