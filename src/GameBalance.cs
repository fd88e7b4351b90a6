/*
 * The game's tunable values: rewards, the snake roster, scoring, good-meter milestones, powerup
 * life times and music by distance.
 */

public static class GameBalance
{
    // [0] plain, [1] after a video.
    public static readonly int[] BUTTERFLY_REWARDS = { 25, 50 };

    // [0] after a video (the doubled gift), [1] plain.
    public static readonly int[] FREE_GIFT_REWARDS = { 100, 50 };

    public struct MoreGame
    {
        public int reward;
        public string URL;
    }

    public static readonly MoreGame[] MORE_GAMES = { new MoreGame { reward = 50, URL = "https://example.com/more-games" } };

    public const Constants.eGraphicsQuality defaultGraphQuality = Constants.eGraphicsQuality.HIGH;

    private static readonly SnakeInfo[] snakes =
    {
        new SnakeInfo(Constants.eSnakes.Python, "PYTHON", eSnakeCategory.COMMON, SoundManager.eSoundClip2D.fx_SnakeHiss),
        new SnakeInfo(Constants.eSnakes.Cobra, "COBRA", eSnakeCategory.COMMON, SoundManager.eSoundClip2D.fx_SnakeHiss),
        new SnakeInfo(Constants.eSnakes.Viper, "VIPER", eSnakeCategory.COMMON, SoundManager.eSoundClip2D.fx_SnakeHiss),
        new SnakeInfo(Constants.eSnakes.Boa, "BOA", eSnakeCategory.RARE, SoundManager.eSoundClip2D.fx_SnakeHiss),
        new SnakeInfo(Constants.eSnakes.Mamba, "MAMBA", eSnakeCategory.RARE, SoundManager.eSoundClip2D.fx_SnakeHiss),
        new SnakeInfo(Constants.eSnakes.Anaconda, "ANACONDA", eSnakeCategory.EPIC, SoundManager.eSoundClip2D.fx_SnakeHiss),
        new SnakeInfo(Constants.eSnakes.Rattlesnake, "RATTLESNAKE", eSnakeCategory.EPIC, SoundManager.eSoundClip2D.fx_SnakeRattle),
        new SnakeInfo(Constants.eSnakes.Taipan, "TAIPAN", eSnakeCategory.LEGENDARY, SoundManager.eSoundClip2D.fx_SnakeHiss),
    };

    public static SnakeInfo[] getSnakes()
    {
        return snakes;
    }

    public static SnakeInfo getSnakeInfo(int id)
    {
        return snakes[id - 1];
    }

    // Road themes 0..3: the rarer the snake, the fancier its road.
    public static int getRoadThemeBySnake(int id)
    {
        return (int)getSnakeInfo(id).sCategory;
    }

    public static int getSnakeStartLenByGM(eGameModes mode)
    {
        return mode == eGameModes.Soccer ? 4 : 5;
    }

    // Each step scores the snake's length.
    public static int getBasicGameScore(int steps, int length)
    {
        return steps * length;
    }

    private static readonly int[] goodMeterLens = { 10, 25, 50, 75, 100 };

    // A text at the milestone lengths, else an id without a text (getText gives null).
    public static Constants.eLocStrings getSnakeGoodMeterText(int len)
    {
        int idx = System.Array.IndexOf(goodMeterLens, len);
        return idx < 0 ? (Constants.eLocStrings)(-1) : Constants.eLocStrings.GOOD_METER_1 + idx;
    }

    public static int getSnakeGoodMeterReward(int len)
    {
        return len * 10;
    }

    // One per ePowerup, in its order; life times in seconds.
    public static readonly PowerupData[] Powerups =
    {
        new PowerupData(ePowerup.ExtraLife, 10f),
        new PowerupData(ePowerup.Invulnerablity, 8f),
        new PowerupData(ePowerup.SlowMotion, 5f),
    };

    public static int getGameObjectScoreVal(eRoadObjectType type)
    {
        switch (type)
        {
            case eRoadObjectType.Fruit_Apple:
            case eRoadObjectType.Fruit_Pear: return 10;
            case eRoadObjectType.ButterFly: return 100;
            case eRoadObjectType.SoccerBall: return 50;
            case eRoadObjectType.SoccerGoal: return 200;
        }
        // frogs, powerups, breakable walls and switches
        return 25;
    }

    // The index of the track after the mode's first one (0..2) for the distance reached.
    public static int getNextMusicByDist(float z)
    {
        return z < 250f ? 0 : (z < 750f ? 1 : 2);
    }
}
