/*
 * Runs the snake gambling screen. Start puts the gambling machine prefab under the selection menu
 * world and shows how many 100-coin pulls the player can afford. A pull charges 100 coins, hides
 * the result and buttons and replays the machine animation. gamblingFinsihed then draws a reward,
 * stores a new snake and spawns its model, and after 6.33 seconds shows its name, category and
 * speech. gamblingAnimStarted blocks new pulls and Escape while a pull runs. Leaving through
 * onBack or onPlay first offers a rating popup if a new snake set needRating, then destroys the
 * spawned objects and calls SnakeGambling.updateOldSnakes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Hashtable = System.Collections.Hashtable;
using GalnoDex;

public class SnakeGamblingGUI : WindowGUI
{
    private SnakeGamblingMachine gamblingMachine;
    /// <summary>
    /// Holds the spawned reward models for destroySnakes; gamblingFinsihed writes only slot 0.
    /// </summary>
    private MenuSnake[] snakes = new MenuSnake[GameBalance.getSnakes().Length];
    public Text rewardSnakeLbl;
    public Text categorySnakeLbl;
    public RectTransform newSnakeBadge;
    public RectTransform gamblingAnchor;
    public Text collectableSnakeLbl;
    public Button[] buttons;
    public RectTransform snakeSpeechBgr;
    public Text snakeSpeechText;
    /// <summary>
    /// Set after a qualifying new snake; the next onBack or onPlay shows the rating popup instead
    /// of leaving and clears the flag, so the following tap leaves.
    /// </summary>
    private bool needRating = false;
    /// <summary>
    /// True from the start of a pull until its result is shown.
    /// </summary>
    private bool gamblingAnimStarted = false;
    /// <summary>
    /// False only before the first pull; every later pull fades out and in.
    /// </summary>
    private bool nextGambling = false;

    private void Start()
    {
        Object gamblingMachineObj = Resources.Load("SnakeSelection/SnakeGamblingMachine");
        GameObject gamblingGO = Instantiate(gamblingMachineObj) as GameObject;
        gamblingGO.transform.parent = Game.Instance.menuWorlds[(int)Constants.eMenuWorld.SELECTION];
        // Setting transform.parent keeps the world position, so the local position is zeroed
        // afterwards to put the machine at the world's origin.
        gamblingGO.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        gamblingMachine = gamblingGO.GetComponent<SnakeGamblingMachine>();

        for (int i = 0; i < snakes.Length; ++i)
        {
            snakes[i] = null;
        }

        rewardSnakeLbl.gameObject.SetActive(false);

        updateCollectableSnakes();

        // The hint animation runs only between completing CONGRATULATION and completing
        // SNAKE_GAMBLING; gamblingStarted turns it off on the first pull.
        if (User.Instance.isTutorialCompleted((int)Constants.eTutorialTypes.CONGRATULATION) && !User.Instance.isTutorialCompleted((int)Constants.eTutorialTypes.SNAKE_GAMBLING))
        {
            Animator anim = gamblingAnchor.GetComponentInChildren<Animator>();
            if (anim != null)
            {
                anim.enabled = true;
            }
        }

        GUI2D.Instance.FadeOut(0.75f);
    }

    private void updateCollectableSnakes()
    {
        int leftSnakeNmb = (GameBalance.getSnakes().Length - User.Instance.Snakes.Count);
        // 150 coins with a snake left shows "1"; 90 coins hides the anchor, and this method never
        // shows it again.
        int gamblingNmb = User.Instance.Coin / 100;
        if (gamblingNmb > 0 && leftSnakeNmb > 0)
        {
            collectableSnakeLbl.text = gamblingNmb + string.Empty;
        }
        else
        {
            gamblingAnchor.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // Escape is ignored during a pull, because the coroutine is still spawning the snake and
        // updating the labels.
        if (Input.GetKeyUp(KeyCode.Escape) && gamblingAnimStarted == false)
        {
            onBack();
        }
    }

    public void onBack()
    {
        GUI2D.playTapSound();

        if (needRating)
        {
            // Returns early, so cleanup and the state change wait for the next tap.
            needRating = false;
            GUI2D.Instance.CreateRatingPopup();
            return;
        }

        destroySnakes();
        destroyGamblingMachine();

        SnakeGambling.updateOldSnakes();

        Game.Instance.changeState(eGameState.SnakeGambling, eGameState.SnakeSelection, -1);
    }

    public void onPlay()
    {
        GUI2D.playTapSound();

        if (needRating)
        {
            needRating = false;
            GUI2D.Instance.CreateRatingPopup();
            return;
        }

        destroySnakes();
        destroyGamblingMachine();

        SnakeGambling.updateOldSnakes();

        // The fade lasts 0.75 s, and _onPlay waits the same time before switching state.
        GUI2D.Instance.CreateFadeGUI(true, 0.75f);
        StartCoroutine(_onPlay());
    }

    private IEnumerator _onPlay()
    {
        yield return new WaitForSeconds(0.75f);

        Game.Instance.changeState(eGameState.SnakeGambling, eGameState.Ingame, 10);
    }

    public void onGambling()
    {
        if (gamblingAnimStarted)
        {
            return;
        }
        // Set before branching, so a second tap during the 0.25 s fade is also ignored.
        gamblingAnimStarted = true;

        if (!nextGambling)
        {
            gamblingStarted();
        }
        else
        {
            StartCoroutine(_onGambling());
        }
        // Stays true for the rest of this screen's lifetime.
        nextGambling = true;
    }

    private IEnumerator _onGambling()
    {
        GUI2D.Instance.CreateFadeGUI(true, 0.25f);
        yield return new WaitForSeconds(0.25f);
        gamblingStarted();
    }

    private void gamblingStarted()
    {
        if (User.Instance.isTutorialCompleted((int)Constants.eTutorialTypes.CONGRATULATION) && !User.Instance.isTutorialCompleted((int)Constants.eTutorialTypes.SNAKE_GAMBLING))
        {
            User.Instance.completeTutorial((int)Constants.eTutorialTypes.SNAKE_GAMBLING);

            Animator anim = gamblingAnchor.GetComponentInChildren<Animator>();
            if (anim != null)
            {
                anim.enabled = false;
            }
        }

        // One pull costs 100 coins, saved before any result is drawn.
        User.Instance.addCoin(-100);
        User.Instance.saveData();

        rewardSnakeLbl.gameObject.SetActive(false);
        categorySnakeLbl.gameObject.SetActive(false);
        newSnakeBadge.gameObject.SetActive(false);

        snakeSpeechBgr.gameObject.SetActive(false);

        GUI2D.playTapSound();

        // Removes the previous reward model before the new one is spawned.
        destroySnakes();
        StartCoroutine(_startGamblingAnim());
    }

    private void setButtons(bool vis)
    {
        for (int i = 0; i < buttons.Length; ++i)
        {
            buttons[i].gameObject.SetActive(vis);
        }
    }

    private IEnumerator _startGamblingAnim()
    {
        // On repeat pulls the screen faded in by _onGambling fades out over 0.25 s before the
        // machine starts; the first pull skips both fades.
        if (nextGambling)
        {
            GUI2D.Instance.FadeOut(0.25f);
            setButtons(false);
            yield return new WaitForSeconds(0.25f);
        }
        else
        {
            setButtons(false);
        }

        gamblingMachine.gamblingAnimator.enabled = true;
        // Rebind resets the animator, so the machine animation replays from the start on each
        // pull.
        gamblingMachine.gamblingAnimator.Rebind();
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_GamblingMachine, 1);

        StartCoroutine(gamblingFinsihed());
    }

    private IEnumerator gamblingFinsihed()
    {
        // The reward is drawn and saved before the waits below, so the new snake is stored before
        // its reveal.
        SnakeGamblingReward reward = SnakeGambling.gamblingSnake();
        int snake = (int)reward.sType;

        if (reward.wasNewSnake)
        {
            User.Instance.addSnake(snake);
            if (User.Instance.LastSelectedSnake != snake)
            {
                User.Instance.LastSelectedSnake = snake;
            }
            User.Instance.saveData();
        }

        // Loads the model from Resources by the snake type's enum name with a "_menu" suffix under
        // SnakeSelection.
        Object snakeObj = Resources.Load("SnakeSelection/" + reward.sType.ToString() + "_menu");
        GameObject skGO = Instantiate(snakeObj) as GameObject;
        skGO.transform.parent = gamblingMachine.snakeRewardGO.transform;
        skGO.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        skGO.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        skGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        MenuSnake sk = skGO.GetComponent<MenuSnake>();
        snakes[0] = sk;

        // The two waits add up to 6.33 s between spawning the model and showing the labels; the
        // win sound plays at 6.0 s, and only for new snakes.
        yield return new WaitForSeconds(6.0f);

        if (reward.wasNewSnake)
        {
            SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_SnakeWinNew, 1);
        }

        yield return new WaitForSeconds(0.33f);

        SnakeInfo si = GameBalance.getSnakeInfo(snake);
        if (reward.wasNewSnake)
        {
            SoundManager.Instance.Play2D(si.sound, 1);
            // Unlocked only for a new snake that is not COBRA while the collection, counted after
            // addSnake, holds at most two snakes.
            if (snake != (int)Constants.eSnakeTypes.COBRA && User.Instance.getCollectedSnakes() <= 2)
            {
                GameServicesManager.Instance.unlockAchievement("YOUR_ACHIEVEMENT_ID");
            }
        }

        rewardSnakeLbl.gameObject.SetActive(true);
        rewardSnakeLbl.text = si.name;

        categorySnakeLbl.gameObject.SetActive(true);
        eSnakeCategory esCat = si.sCategory;
        // The caption is the loc string offset from SNAKE_CAT_COMMON by the category value, so a
        // category of 2 reads SNAKE_CAT_COMMON + 2.
        categorySnakeLbl.text = Constants.SNAKE_COLOR_CODES[(int)esCat] + Localization.Instance.getText(Constants.eLocStrings.SNAKE_CAT_COMMON + (int)esCat) + "</color>";

        if (reward.wasNewSnake)
        {
            newSnakeBadge.gameObject.SetActive(true);

            snakeSpeechBgr.gameObject.SetActive(true);
            snakeSpeechText.text = Localization.Instance.getText(Constants.getSnakeString(si.sType));

            // A rating is queued for a new snake when more than one snake is collected or the
            // snake is not COMMON, but only once INTERACTIV_MENU is done and CanRate is true.
            if (User.Instance.getCollectedSnakes() > 1 ||  si.sCategory != eSnakeCategory.COMMON)
            {
                if(User.Instance.isTutorialCompleted((int)Constants.eTutorialTypes.INTERACTIV_MENU) && User.Instance.CanRate())
                {
                    needRating = true;
                }
            }
        }

        gamblingAnimStarted = false;
        buttons[0].gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

        if (!User.Instance.isTutorialCompleted((int)Constants.eTutorialTypes.INTERACTIV_MENU))
        {
            GUI2D.Instance.CreateTutorialPopup((int)Constants.eTutorialTypes.INTERACTIV_MENU, 0.0f);
        }

        setButtons(true);
        // Refreshes the affordable pull count, and hides the anchor if the last 100 coins were
        // just spent.
        updateCollectableSnakes();
    }

    private void destroyGamblingMachine()
    {
        Destroy(gamblingMachine.gameObject);
    }

    private void destroySnakes()
    {
        for (int i = 0; i < snakes.Length; ++i)
        {
            if (snakes[i] != null)
            {
                Destroy(snakes[i].gameObject);
            }

            snakes[i] = null;
        }
    }
}
