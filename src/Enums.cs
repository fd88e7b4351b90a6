/*
 * The game's global enums.
 */

public enum eGameState { MainMenu, Settings, SnakeSelection, SnakeGambling, Ingame }

// One high score per mode; MAX counts them.
public enum eGameModes { Normal, FullGame, Infinite, Crazy, Soccer, MAX }

// GameBalance.Powerups[i].type == i.
public enum ePowerup { Invalid = -1, ExtraLife, Invulnerablity, SlowMotion }

// In the order of GameMode's buttons.
public enum eGameModeButtons { Left, Right, Up, Down, Dash }

public enum eGameOverCause { CrashWithObstacle, CrashWithSnake, LeaveGameArea }

public enum eTimeOffSet { Second, Minute, Hour }

public enum eRoadObjectType
{
    Unknown,
    Fruit_Apple,
    Fruit_Pear,
    Coin,
    ButterFly,
    FrogGreen,
    FrogDesert,
    FrogAsia,
    FrogBattleGround,
    FrogBallRoom,
    FrogStadium,
    SoccerBall,
    SoccerGoal,
}
