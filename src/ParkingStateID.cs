/// <summary>
/// States of the level state machine that GameBehaviour builds.
/// </summary>
public enum ParkingStateID
{
    loadGame,
    startGame,
    game,
    levelFailed,
    levelCompleted,
    gameOver
}
