/*
 * The game's fixed ids and tables. Enums that two names share keep equal values: eMainMenuScreens
 * follows eGameState, eControllerType follows eControlMethods, eTutorialTypes and eTutorials index
 * the one tutorialsCompleted list, eSnakeTypes follows eSnakes, eStats names an eUserStats id.
 */
using System;

public static class Constants
{
    public enum eAds { Vungle, ChartBoost, Facebook, UnityAds }

    // The networks the game uses.
    public static readonly eAds[] ADS = { eAds.UnityAds, eAds.Vungle, eAds.ChartBoost };

    // Only a phone build runs the networks' SDKs; elsewhere the _PC/base wrappers stand in.
    public static bool isAdEnabled(eAds ad)
    {
#if UNITY_ANDROID || UNITY_IOS
        return Array.IndexOf(ADS, ad) >= 0;
#else
        return false;
#endif
    }

    public enum eVideoRewards { None = 0, FreeCoinDoubled = 1, ButterFlyRewardDoubled = 2 }

    public enum eGalnoDexGames { HTRP }

    public enum eMainMenuScreens
    {
        OPEN_SNAKE_SELECTION = eGameState.SnakeSelection,
        OPEN_SNAKE_GAMBLING = eGameState.SnakeGambling,
    }

    public enum eMenuWorld { SELECTION }

    public enum eSettingSliders { SOUND_EFFECTS, MUSIC }

    public enum eGraphicsQuality { LOW, MED, HIGH, ULTRA }

    public enum eControlMethods { STANDARD = 0, DPAD = 1 }

    public enum eControllerType { Swipe = eControlMethods.STANDARD, Buttons = eControlMethods.DPAD }

    public enum eLocality { NOT_CHECKED = 0, EU, NOT_EU }

    public enum eBatterySave { Off = 0, On }

    public enum eParticelType { FruitEat, WallCrush, HeadHit }

    // Unity layers: the snake's head is on layer 10, its body parts on 11.
    public enum eLayers { Obstacle = 8, Enemy = 9, SnakeElem = 11, Switch = 12 }

    // Tutorial 1 (CONGRATULATION, after the first run) lets butterflies appear; 12 is the soccer ball.
    public enum eTutorialTypes { CONGRATULATION = 1, SNAKE_GAMBLING = 2, INTERACTIV_MENU = 3, INTERSITIAL_NOTICIE = 4 }

    public enum eTutorials { SWIPE = 5, LOOP = 6, INTERACTIVE = 7, QUICKRESTART = 8, SOCCER = 12, MAX = 13 }

    // Id 3 has no name yet; GamesPlayed is counted by GameMode.start.
    public enum eUserStats { FruitEaten = 0, FroggEaten = 1, PowerupTaken = 2, GamesPlayed = 4, MAX = 5 }

    public enum eStats { NOAD_N = eUserStats.GamesPlayed }

    public enum eSupportedLangs { English = 1, German = 2 }

    // Indexed by (int)eSupportedLangs - 1.
    public static readonly string[] LANG_NAME = { "ENGLISH", "DEUTSCH" };

    // Python is the starting snake; ids start at 1.
    public enum eSnakes { Python = 1, Cobra, Viper, Boa, Mamba, Anaconda, Rattlesnake, Taipan }

    public enum eSnakeTypes { COBRA = eSnakes.Cobra }

    public enum eLocStrings
    {
        WARNING,
        NOINTERNET,
        REWARD,
        THANK_YOU_SUPPORT,
        FREE_GIFT_DESC,
        GET_YOUR_REWARD,
        RESULTS_NEXTFREEGIFT,
        RESULTS_GOALS,
        VIDEOAD_IS_NOT_AVAILABLE,
        BUTTERFLY_REWARD_WATCHAD,
        MOREGAMES_CHECKOUT,
        RESTORE_PURCHASE_OK,
        RESTORE_PURCHASE_FAILED,
        STAT_1,
        STAT_2,
        STAT_3,
        SNAKE_CAT_COMMON,   // followed by the other categories in eSnakeCategory order
        SNAKE_CAT_RARE,
        SNAKE_CAT_EPIC,
        SNAKE_CAT_LEGENDARY,
        GOOD_METER_1,
        GOOD_METER_2,
        GOOD_METER_3,
        GOOD_METER_4,
        GOOD_METER_5,
        SNAKE_SPEECH_PYTHON, // one per snake, in eSnakes order
        SNAKE_SPEECH_COBRA,
        SNAKE_SPEECH_VIPER,
        SNAKE_SPEECH_BOA,
        SNAKE_SPEECH_MAMBA,
        SNAKE_SPEECH_ANACONDA,
        SNAKE_SPEECH_RATTLESNAKE,
        SNAKE_SPEECH_TAIPAN,
        PLAY,
        SETTINGS,
        SNAKES,
        GAME_MODE,
        LANGUAGE,
        CONSENT_DESC,
        TUTORIAL_CONGRATULATION,
        TUTORIAL_INTERACTIV_MENU,
        TUTORIAL_INTERSITIAL_NOTICIE,
        TUTORIAL_SOCCER,
        RESULTS_PICKUPS,
        LOADING,
        CONSENT,
    }

    // Rich-text openers: 0 reward gold, 1 green, 2 red.
    public static readonly string[] COLORCODES = { "<color=#FFD800FF>", "<color=#4CD964FF>", "<color=#FF3B30FF>" };

    // One per eSnakeCategory.
    public static readonly string[] SNAKE_COLOR_CODES = { "<color=#FFFFFFFF>", "<color=#3FA9F5FF>", "<color=#B36AE2FF>", "<color=#FF9500FF>" };

    public const int VERSION_CODE = 1;

    public const string APPLE_ID = "APPLE_ID_PLACEHOLDER";

    // [0] removes the ads (premium), [1] sells a snake (item = its eSnakes id), [2] a coin pack
    // (item = the coins it gives, consumable).
    public static readonly PurchaseInfo[] PURCHASES =
    {
        new PurchaseInfo(0, "com.placeholder.sneck.removeads", "REMOVE ADS", "NO MORE ADS BETWEEN THE RUNS."),
        new PurchaseInfo((int)eSnakes.Taipan, "com.placeholder.sneck.taipan", "TAIPAN", "GET THE LEGENDARY TAIPAN NOW!"),
        new PurchaseInfo(1000, "com.placeholder.sneck.coins1000", "1000 COINS", "A BAG OF 1000 COINS."),
    };

    public static bool isConsumableItem(string id)
    {
        return id == PURCHASES[2].purchaseID;
    }

    public static string getLeadBoardsID(int gameMode)
    {
        return "LEADERBOARD_ID_PLACEHOLDER_" + gameMode;
    }

    // High-score achievements: ACHIEVEMENT_ID_7/8/9 need these scores.
    public static bool isAchievementUnlocked(string id, int score)
    {
        switch (id)
        {
            case "ACHIEVEMENT_ID_7": return score >= 2500;
            case "ACHIEVEMENT_ID_8": return score >= 10000;
            case "ACHIEVEMENT_ID_9": return score >= 25000;
        }
        return false;
    }

    // The line a snake says when it is won.
    public static eLocStrings getSnakeString(eSnakes snake)
    {
        return eLocStrings.SNAKE_SPEECH_PYTHON + ((int)snake - 1);
    }
}
