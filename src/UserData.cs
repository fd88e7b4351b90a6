/*
 * The player's whole profile as saved (JSON): everything User reads and writes.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Only public fields are saved; a profile made with new starts with empty lists, not null ones.
/// </summary>
[Serializable]
public class UserData
{
    public enum eBoolean { False, True }

    public int version;

    public int coin;
    public List<int> snakes = new List<int>();
    public int lastSelectedSnake;
    public int lastSelectGameMode;
    public List<int> hiScores = new List<int>();
    public List<int> hiScoresSent = new List<int>();
    public float distanceTaken;
    public List<UserStat> stats = new List<UserStat>();
    public List<int> tutorialsCompleted = new List<int>();

    /// <summary>
    /// The long fields are wide enough for DateTime tick counts, the form Util.isTimeElapsed and
    /// getRemainigTime take.
    /// </summary>
    public long bonusTimer;
    public int bonusTaken;
    public long lastButterFlyTimer;

    public int sGamblingRound;
    public int sNextFixedSnakeRewardRound;
    public int sLastUniqueSnakeRewarded;
    public int sFailedRounds;

    public int graphicsQuality;
    public int autoDetail;
    public int controlMethod;
    /// <summary>
    /// The two volumes are the only floats among the settings; the others are stored as ints.
    /// </summary>
    public float soundVol;
    public float musicVol;
    public int batterySaveMode;
    public int supportedLang;
    public int langSetup;

    public int ratingState;
    public long ratingTimer;
    public int specialOffer;
    public int premiumUser;
    public List<int> androidGamesVisited = new List<int>();

    public int isUserLogoutFromGS;
    public int isUserCancelLoginToGS;
    public int isUserWantToSeeAD;
    public int userEURegionStatus;
}
