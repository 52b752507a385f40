/// <summary>
/// Transitions of the level state machine that GameBehaviour builds.
/// </summary>
public enum ParkingTransition
{
    startGame,
    game,
    levelCompleted,
    levelFailed,
    gameOver
}
