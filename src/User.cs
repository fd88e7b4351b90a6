/*
 * Holds the player's whole profile in one UserData object, reached through the lazily created
 * Instance singleton. On first access the singleton loads the profile from PlayerPrefs and applies
 * the saved graphics quality. loadData reads the primary or backup key, decrypts it with RC4,
 * unzips it and parses the JSON; empty or failing input falls back to the defaults from init, and
 * a failed parse of the primary retries the backup once. saveData runs the same chain in reverse,
 * writing the primary on every call and the backup only after a 300 interval has passed. The other
 * members read and write data directly, so changes stay in memory until saveData is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

[System.Serializable]
public class User
{
    /// <summary>
    /// The single profile object behind every accessor. init and loadData replace it wholesale, so
    /// a list taken earlier through Data or Snakes can belong to a discarded profile.
    /// </summary>
    private UserData data = null;

    /// <summary>
    /// Ticks of the last backup write. It is set at construction, so the first backup refresh waits
    /// a full interval after start-up.
    /// </summary>
    private long saveTimer;

    /// <summary>
    /// Set by checkData for profiles older than version 21. It lives outside data, so it is never
    /// saved and lasts only for the session.
    /// </summary>
    public bool NeedToShowSoccerModeTutorial = false;

    /// <summary>
    /// Kept outside data, so it is never persisted. AdManager sets it to zero each time a
    /// full-screen ad coroutine runs.
    /// </summary>
    private float ingameAdSession = 0f;

    public User()
    {
        this.saveTimer = Util.GetNow().Ticks;
    }

    public UserData Data
    {
        get { return data; }
    }

    private static User _instance = null;

    public static User Instance
    {
        get
        {
            if (_instance == null)
            {
                // The assignment must come before loadData, because loadData writes the parsed
                // profile into _instance.data rather than this.data.
                _instance = new User();
                _instance.loadData();
                // This runs after loading, so it applies either the saved quality or the default
                // set by init.
                Util.setGraphicsQuality((Constants.eGraphicsQuality)_instance.GraphicsQuality);
            }
            return _instance;
        }
        private set
        {
        }
    }

    /// <summary>
    /// Builds a fresh default profile. Both score lists get one zero per game mode and
    /// tutorialsCompleted gets one zero per tutorial, so an enum value can be used directly as an
    /// index. Stats get one entry per eUserStats value, and only the starting snake is unlocked.
    /// </summary>
    public void init()
    {
        data = new UserData();

        for (int i = 0; i < (int)eGameModes.MAX; i++)
        {
            data.hiScores.Add(0);
            data.hiScoresSent.Add(0);
        }
        
        data.coin = 0;

        data.lastSelectedSnake = (int)Constants.eSnakes.Python;
        data.lastSelectGameMode = (int)eGameModes.Normal;
        data.distanceTaken = 0f;
        data.bonusTimer = Util.GetNow().Ticks;
        data.bonusTaken = 0;
        data.lastButterFlyTimer = Util.GetNow().Ticks;

        data.graphicsQuality = (int)GameBalance.defaultGraphQuality;
        data.controlMethod = 0;

        for(int i = 0; i < (int) Constants.eTutorials.MAX; i++)
        {
            data.tutorialsCompleted.Add(0);
        }

        // saveData stamps the same number, and checkData treats anything below 21 as an old
        // profile.
        data.version = 23;

        data.autoDetail = 0;
        data.ratingState = 0;
        data.ratingTimer = Util.GetNow().Ticks;

        data.sGamblingRound = 1;
        data.sNextFixedSnakeRewardRound = 1;
        data.sLastUniqueSnakeRewarded = 0;
        data.sFailedRounds = 0;

        // addSnake gives no achievement increments for this starting snake, so a new profile earns
        // none.
        addSnake((int)Constants.eSnakes.Python);

        // Stats are found by sID, not by position. getStat returns 0 for any ID that has no entry.
        for (Constants.eUserStats t = Constants.eUserStats.FruitEaten; t < Constants.eUserStats.MAX; t++)
        {
            UserStat tS = new UserStat();
            tS.sID = (int)t;
            tS.val = 0;

            data.stats.Add(tS);
        }


        data.soundVol = 0.5f;
        data.musicVol = 0.5f;
        data.specialOffer = 0;
        data.batterySaveMode = 0;
        data.premiumUser = 0;
        data.supportedLang = (int) Constants.eSupportedLangs.English;
        data.langSetup = 0;


        data.isUserLogoutFromGS = 0;
        data.isUserCancelLoginToGS = 0;

        data.isUserWantToSeeAD = 0;
        data.userEURegionStatus = 0;
    }

    public void reset()
    {
        init();
    }

    /// <summary>
    /// Loads the primary slot by default, or the backup slot when loadAgainFromBSave is true. An
    /// empty primary means a first run: defaults are created and saved at once.
    /// </summary>
    public void loadData(bool loadAgainFromBSave = false)
    {
        string serlString = string.Empty;
        bool needToRetrieveData = false;

        try
        {
            serlString = !loadAgainFromBSave ?
                PlayerPrefs.GetString("PlayerData", string.Empty) :
                PlayerPrefs.GetString("PlayerDataB", string.Empty);

            if (string.IsNullOrEmpty(serlString))
            {
                reset();
                saveData();
                return;
            }
        }
        catch (Exception)
        {
            // Reading the primary threw, so the backup is read instead. needToRetrieveData marks
            // that the backup is already in use, which stops the later parse failure from trying
            // it a second time.
            try
            {
                serlString = PlayerPrefs.GetString("PlayerDataB", string.Empty);

                needToRetrieveData = true;

                if (string.IsNullOrEmpty(serlString))
                {
                    // No backup either, so the defaults stay in memory and are not saved here.
                    reset();                    
                    return;
                }

            }
            catch (Exception)
            {
                reset();                
                return;
            }
        }


        try
        {
            // This is the reverse of saveData's order, JSON then zip then RC4. An exception at any
            // step lands in the catch below.
            string originalString = RC4.Decrypt("RC4_KEY_PLACEHOLDER", serlString);
            string unzippedString = Zipper.UnzipString(originalString);

            Debug.Log("loadData@2 - " + unzippedString.Length);

            UserData d = JsonUtility.FromJson<UserData>(unzippedString);

            _instance.data = d;

            // Runs version checks on the loaded profile, which may save it again.
            checkData();
        }
        catch(Exception e)
        {
            // Defaults are installed first, then the backup is tried once; if the backup parses,
            // it replaces those defaults. For example, a corrupt primary leads to reset and then
            // loadData(true); if PlayerDataB also fails, loadAgainFromBSave is true, so the
            // defaults remain and the recursion stops.
            reset();
            if (!needToRetrieveData && !loadAgainFromBSave)
            {
                loadData(true);
            }

            Debug.Log("loadData - Exception - " + e.ToString());
        }
    }

    /// <summary>
    /// The encoding order must stay the exact inverse of loadData, or saved profiles will fail to
    /// parse and fall back to defaults.
    /// </summary>
    public void saveData()
    {
        data.version = 23;
        string serData = JsonUtility.ToJson(data);
        string zipedData = Zipper.ZipString(serData);
        string serlString = RC4.Encrypt("RC4_KEY_PLACEHOLDER", zipedData);

        // The backup is refreshed only when Util.isTimeElapsed reports 300 since the last backup
        // write. Between refreshes only the primary changes, so a fallback load can restore a
        // profile up to one interval older.
        if (Util.isTimeElapsed(saveTimer, 300))
        {
            saveTimer = Util.GetNow().Ticks;
            PlayerPrefs.SetString("PlayerData", serlString);
            PlayerPrefs.SetString("PlayerDataB", serlString);
        }
        else
        {
            PlayerPrefs.SetString("PlayerData", serlString);
        }
    }

    /// <summary>
    /// Marks profiles below version 21 for the soccer tutorial and saves once so the new version
    /// stamp is stored.
    /// </summary>
    public void checkData()
    {
        bool needToSave = false;

        if (data.version < 21)
        {
            NeedToShowSoccerModeTutorial = true;
            needToSave = true;
        }

        if (needToSave)
        {
            saveData();
        }
    }

    public int GraphicsQuality
    {
        get { return data.graphicsQuality; }
        set { data.graphicsQuality = value; }
    }

    public void setGameMode(eGameModes gID)
    {
        data.lastSelectGameMode = (int)gID;
    }

    public int getGameMode()
    {
        return data.lastSelectGameMode;
    }

    /// <summary>
    /// Appends zeros up to gm when the list is shorter. A new record updates both the stored score
    /// and the sent score, then submits it. For example, with 120 stored, 150 is saved and
    /// submitted and returns true; 150 again returns false.
    /// </summary>
    public bool setHiScore(int gm, int newScore)
    {
        while (gm >= data.hiScores.Count)
        {
            data.hiScores.Add(0);
        }

        if (newScore > data.hiScores[gm])
        {
            data.hiScores[gm] = newScore;

            string lboard = Constants.getLeadBoardsID(gm);
            setSubmittedHiScore(gm, newScore);
            GameServicesManager.Instance.submitScore(lboard, newScore);
            return true;
        }

        return false;
    }

    /// <summary>
    /// A shorter list gets zeros up to gm before the append.
    /// </summary>
    public void setSubmittedHiScore(int gm, int newScore)
    {
        if(gm < data.hiScoresSent.Count)
        {
            data.hiScoresSent[gm] = newScore;
        }
        else
        {
            while (data.hiScoresSent.Count < gm) data.hiScoresSent.Add(0);
            data.hiScoresSent.Add(newScore);
        }
    }

    public void checkNeedReSubmitHiScores()
    {
        // Loops only over the length of the shorter list, so a mode without a sent entry is
        // skipped.
        for(int i = 0; i < data.hiScores.Count && i < data.hiScoresSent.Count; i++)
        {
            if(data.hiScores[i] > 0 && data.hiScoresSent[i] == 0)
            {
                GameServicesManager.Instance.submitScore(Constants.getLeadBoardsID(i), data.hiScores[i]);
            }
        }
    }

    /// <summary>
    /// Returns 0 for unknown modes, which needGameModeJiggle reads as "never played".
    /// </summary>
    public int getHiScore(int gm)
    {
        if(gm < data.hiScores.Count)
            return data.hiScores[gm];

        return 0;
    }

    public void addDistanceTaken(float dist)
    {
        data.distanceTaken += dist;
    }

    public int getRoadTheme()
    {
        return GameBalance.getRoadThemeBySnake(LastSelectedSnake);
    }

    /// <summary>
    /// Duplicate IDs are ignored. The two achievements are increased only on the first unlock of a
    /// snake other than the starting one.
    /// </summary>
    public void addSnake(int snakeID)
    {
        bool alreadyInList = false;
        for(int i = 0; i < data.snakes.Count; i++)
        {
            if(snakeID == data.snakes[i])
            {
                alreadyInList = true;
                break;
            }
        }

        if (!alreadyInList)
        {
            if (snakeID != (int)Constants.eSnakes.Python)
            {
                GameServicesManager.Instance.increaseAchievement("ACHIEVEMENT_ID_PLACEHOLDER_1", 1);
                GameServicesManager.Instance.increaseAchievement("ACHIEVEMENT_ID_PLACEHOLDER_2", 1);
            }

            data.snakes.Add(snakeID);
        }
    }

    public List<int> Snakes
    {
        get { return data.snakes; }
    }

    public bool hasSnake(int snakeID)
    {
        for (int i = 0; i < data.snakes.Count; i++)
        {
            if (snakeID == data.snakes[i])
            {
                return true;
            }
        }


        return false;
    }

    /// <summary>
    /// Indexes follow unlock order. Out of range returns -1.
    /// </summary>
    public int getSnakeByIdx(int idx)
    {
        if (idx >= 0 && idx < data.snakes.Count)
        {
            return data.snakes[idx];
        }

        return -1;
    }

    public int LastSelectedSnake
    {
        get { return data.lastSelectedSnake; }
        set { data.lastSelectedSnake = value; }
    }

    public int getCollectedSnakes()
    {
        return data.snakes.Count;
    }

    /// <summary>
    /// A negative csh spends coins. A result below zero restores the old balance and returns false:
    /// with 30 coins, addCoin(-50) gives -20, so 30 stays and it returns false, while addCoin(-30)
    /// leaves 0 and returns true. In an unchecked context an overflow past int.MaxValue wraps
    /// negative and is rejected the same way.
    /// </summary>
    public bool addCoin(int csh)
    {
        int prev = data.coin;
        data.coin += csh;

        if(data.coin < 0)
        {
            data.coin = prev;
            return false;
        }

        return true;
    }

    public int Coin
    {
        get 
        { 
            return data.coin; 
        }
    }

    public int GamblingRound
    {
        get { return data.sGamblingRound; }
        set { data.sGamblingRound = value; }
    }

    public int NextFixedRewardRound
    {
        get { return data.sNextFixedSnakeRewardRound; }
        set { data.sNextFixedSnakeRewardRound = value; }
    }

    public int LastUniqueSnakeRewarded
    {
        get { return data.sLastUniqueSnakeRewarded; }
        set { data.sLastUniqueSnakeRewarded = value; }
    }

    public int FailedRounds
    {
        get { return data.sFailedRounds; }
        set { data.sFailedRounds = value; }
    }

    public long LastButterFlyTimer
    {
        get { return data.lastButterFlyTimer; }
    }

    public void resetLastButterFlyTimer()
    {
        data.lastButterFlyTimer = Util.GetNow().Ticks;
    }

    /// <summary>
    /// True once 300 has passed since init or resetLastButterFlyTimer.
    /// </summary>
    public bool canSeeButterFly()
    {
        return Util.isTimeElapsed(LastButterFlyTimer, 300);
    }

    public long BonusTimer
    {
        get { return data.bonusTimer; }
        set { data.bonusTimer = value; }
    }

    public bool IsBonusTaken
    {
        get { return data.bonusTaken == 1; }
    }

    public void setBonusTaken()
    {
        data.bonusTaken = 1;
    }

    /// <summary>
    /// Clears the taken flag and restarts the bonus timer. AdManager calls it after granting the
    /// doubled free gift.
    /// </summary>
    public void setNextBonus()
    {
        data.bonusTaken = 0;
        data.bonusTimer = Util.GetNow().Ticks;
    }

    public bool PremiumUser
    {
        get { return data.premiumUser == 1; }
        set { data.premiumUser = value ? 1 : 0; }
    }

    public int UserWantToSeeAD
    {
        get { return data.isUserWantToSeeAD; }
        set { data.isUserWantToSeeAD = value; }
    }

    public int UserEURegionStatus
    {
        get { return data.userEURegionStatus; }
        set { data.userEURegionStatus = value; }
    }

    public bool isFromEU()
    {
        return UserEURegionStatus == (int)Constants.eLocality.EU;
    }

    /// <summary>
    /// NOT_CHECKED tells apart a player whose region was never determined from one known to be
    /// outside the EU.
    /// </summary>
    public bool isEUStatusChecked()
    {
        return UserEURegionStatus != (int)Constants.eLocality.NOT_CHECKED;
    }

    public int ControlMethod
    {
        get { return data.controlMethod; }
        set { data.controlMethod = value; }
    }

    /// <summary>
    /// True while any mode from Normal up to MAX has no positive high score.
    /// </summary>
    public bool needGameModeJiggle()
    {
        for (eGameModes t = eGameModes.Normal; t < eGameModes.MAX; t++)
        {
            if(getHiScore((int)t) <= 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// For Soccer and Crazy, true when the SOCCER tutorial is completed and that mode has no
    /// positive score. Every other mode returns false.
    /// </summary>
    public bool needGameModeJiggle(eGameModes egm)
    {
        switch(egm)
        {
            case eGameModes.Soccer:
                return isTutorialCompleted((int)Constants.eTutorials.SOCCER) && (getHiScore((int)eGameModes.Soccer) <= 0);

            case eGameModes.Crazy:
                return isTutorialCompleted((int)Constants.eTutorials.SOCCER) && (getHiScore((int)eGameModes.Crazy) <= 0);
        }

        return false;
    }

    /// <summary>
    /// IDs outside the list count as not completed.
    /// </summary>
    public bool isTutorialCompleted(int tutorial)
    {
        if(tutorial >= 0 && tutorial < data.tutorialsCompleted.Count)
        {
            return data.tutorialsCompleted[tutorial] == 1;
        }

        return false;
    }

    public bool isInterativeTutorialCompleted()
    {
        return isTutorialCompleted((int)Constants.eTutorials.LOOP) 
               && isTutorialCompleted((int)Constants.eTutorials.INTERACTIVE)
               && isTutorialCompleted((int)Constants.eTutorials.QUICKRESTART)
               && isTutorialCompleted((int)Constants.eTutorials.SWIPE);
    }

    /// <summary>
    /// Returns true only when a tutorial changes from 0 to 1. For an ID past the list end, zeros
    /// fill the list up to the ID and a 1 is appended at its index.
    /// </summary>
    public bool completeTutorial(int tutorial)
    {
        if (tutorial >= 0 && tutorial < data.tutorialsCompleted.Count)
        {
            if (data.tutorialsCompleted[tutorial] == 0)
            {
                data.tutorialsCompleted[tutorial] = 1;
                return true;
            }
        }
        else
        {
            if (tutorial >= 0 && tutorial < (int)Constants.eTutorials.MAX)
            {
                while (data.tutorialsCompleted.Count < tutorial) data.tutorialsCompleted.Add(0);
                data.tutorialsCompleted.Add(1);
                return true;
            }
        }

        return false;
    }

    public int AutoDetail
    {
        get { return data.autoDetail; }
        set { data.autoDetail = value; }
    }

    public int RatingState
    {
        get { return data.ratingState; }
        set { data.ratingState = value; }
    }

    /// <summary>
    /// Only states 0 and 2 allow a rating prompt.
    /// </summary>
    public bool CanRate()
    {
        return (data.ratingState == 0) || (data.ratingState == 2);
    }

    public long RatingTimer
    {
        get { return data.ratingTimer; }
        set { data.ratingTimer = value; }
    }

    /// <summary>
    /// There is no separate mute flag: a volume of exactly 0 is what disables sound.
    /// </summary>
    public bool SoundEnabled
    {
        get { return data.soundVol > 0f; }
    }

    public bool MusicEnabled
    {
        get { return data.musicVol > 0f; }
    }

    public float SoundVolume
    {
        get { return data.soundVol; }
        set { data.soundVol = value; }
    }

    public float MusicVolume
    {
        get { return data.musicVol; }
        set { data.musicVol = value; }
    }

    public float IngameAdSession
    {
        get { return ingameAdSession; }
        set{ ingameAdSession = value; }
    }

    public bool isSpecialOfferActivated()
    {
        return data.specialOffer == 1;
    }

    public void specialOfferActivated()
    {
        data.specialOffer = 1;
    }

    public bool BatterySaveMode
    {
        get { return data.batterySaveMode == (int)(Constants.eBatterySave.On); }
        set { data.batterySaveMode = value ? (int)(Constants.eBatterySave.On) : (int)(Constants.eBatterySave.Off); }
    }

    public Constants.eSupportedLangs SupportedLang
    {
        get { return (Constants.eSupportedLangs) data.supportedLang; }
        set { data.supportedLang = (int)value; }
    }

    public bool isLangSet
    {
        get { return data.langSetup == (int)(UserData.eBoolean.True); }
        set { data.langSetup = value ? (int)(UserData.eBoolean.True) : (int)(UserData.eBoolean.False); }
    }

    public bool isGameCheckedOut(Constants.eGalnoDexGames id)
    {
        for(int i = 0; i < data.androidGamesVisited.Count; i++)
        {
            if (data.androidGamesVisited[i] == (int)id) return true;
        }

        return false;
    }

    /// <summary>
    /// Records each game once. Returns false if it was already recorded, so the caller can tell a
    /// first visit.
    /// </summary>
    public bool gameCheckedOut(Constants.eGalnoDexGames id)
    {
        if (isGameCheckedOut(id)) return false;
        data.androidGamesVisited.Add((int)id);

        return true;
    }

    public bool isLogoutedFromGS()
    {
        return data.isUserLogoutFromGS == 1;
    }

    public void setLogoutFromGS(bool val)
    {
        data.isUserLogoutFromGS = val ? 1 : 0;
    }

    public bool isCanceledToLoginGS()
    {
        return data.isUserCancelLoginToGS == 1;
    }

    public void setCancelToGS(bool val)
    {
        data.isUserCancelLoginToGS = val ? 1 : 0;
    }

    /// <summary>
    /// Login is allowed only while neither the cancel flag nor the logout flag is set.
    /// </summary>
    public bool canLoginToGS()
    {
        return !isCanceledToLoginGS() && !isLogoutedFromGS();
    }

    /// <summary>
    /// An unknown stat ID is silently ignored, and only the first matching entry is changed.
    /// </summary>
    public void addStat(int stat, int val)
    {
        for(int i = 0; i < data.stats.Count; i++)  
        {
            if(data.stats[i].sID == stat)
            {
                data.stats[i].val += val;
                break;
            }
        }
    }

    public int getStat(int stat)
    {
        for(int i = 0; i < data.stats.Count; i++)
        {
            if(data.stats[i].sID == stat)
            {
                return data.stats[i].val;
            }
        }

        return 0;
    }

    /// <summary>
    /// With the default -1, Random.Range(0, 3) picks 0, 1 or 2, and that value is matched against
    /// sID. Text is returned only above a threshold of 50 fruit, 20 frogs or 20 powerups; for
    /// example, 51 fruit gives text and 50 gives null. Callers must handle null.
    /// </summary>
    public string getStatAsString(int stat = -1)
    {
        if(stat == -1)
        {
           stat = UnityEngine.Random.Range(0, 3);
        }

        for (int i = 0; i < data.stats.Count; i++)
        {
            if (data.stats[i].sID == stat)
            {
                switch ((Constants.eUserStats) stat)
                {
                    case Constants.eUserStats.FruitEaten:
                        return data.stats[i].val > 50 ? 
                            string.Format(Localization.Instance.getText(Constants.eLocStrings.STAT_1), data.stats[i].val) : null;

                    case Constants.eUserStats.FroggEaten:
                        return data.stats[i].val > 20 ?
                            string.Format(Localization.Instance.getText(Constants.eLocStrings.STAT_2), data.stats[i].val) : null;

                    case Constants.eUserStats.PowerupTaken:
                        return data.stats[i].val > 20 ?
                            string.Format(Localization.Instance.getText(Constants.eLocStrings.STAT_3), data.stats[i].val) : null;

                }
            }
        }


        return null;
    }
}
