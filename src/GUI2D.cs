/*
 * Opens and closes every screen and popup. Each Create/Show instantiates Resources/GUI/<Name>.prefab
 * under the GUI root and keeps a reference; each Close/destroy closes that one (a popup through its
 * close, so its dimmed background goes too) and clears the reference, so a second close does
 * nothing. Opening one that is already open replaces it.
 */
using UnityEngine;
using System.Collections;
using GalnoDex;

public class GUI2D : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so every static caller through GUI2D.Instance finds null until this
    /// component's Awake has run.
    /// </summary>
    public static GUI2D Instance;
    /// <summary>
    /// Static, unlike the other screens, so any code can reach the HUD as GUI2D.Hud; close(ref Hud)
    /// clears this shared field.
    /// </summary>
    public static Hud Hud;

    public Transform root;
    public Sprite[] flags;
    public Sprite[] controlMethodIcons;

    /// <summary>
    /// Public so Game.Start can call splashInit on it right after CreateFadeGUI.
    /// </summary>
    [HideInInspector]
    public FadeGUI fadeGUI;

    private MainMenuGUI mainMenuGUI;
    private SettingsGUI settingsGUI;
    private SnakeSelectionGUI snakeSelectionGUI;
    private SnakeGamblingGUI snakeGamblingGUI;
    private Results results;
    private CreditsPopup creditsPopup;
    private RatingPopup ratingPopup;
    private FreeGiftPopup freeGiftPopup;
    private ButterflyRewardPopup butterflyRewardPopup;
    private SnakePurchaseGUI snakePurchaseGUI;
    private ConfirmPopUp confirmPopUp;
    private EditorVideoAdPopup editorVideoAdPopup;

    public ConfirmPopUp ConfirmPopUp { get { return confirmPopUp; } }
    public ButterflyRewardPopup ButterflyRewardPopup { get { return butterflyRewardPopup; } }
    public SnakePurchaseGUI SnakePurchaseGUI { get { return snakePurchaseGUI; } }
    public EditorVideoAdPopup EditorVideoAdPopup { get { return editorVideoAdPopup; } }

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Loads Resources/GUI/&lt;name&gt;, instantiates it under root, applies the horizontal scale
    /// before any caller sees it, and returns its T component, which is null when the prefab has
    /// none.
    /// </summary>
    private T create<T>(string name) where T : Component
    {
        GameObject go = (GameObject)Instantiate(Resources.Load("GUI/" + name), root);
        setComponentScaleX(go);
        return go.GetComponent<T>();
    }

    /// <summary>
    /// The ref parameter lets one helper clear whichever field the caller passes. Unity's
    /// overloaded == also treats an object destroyed elsewhere as null, so such a field is skipped
    /// here without a second Destroy.
    /// </summary>
    private void close<T>(ref T gui) where T : Component
    {
        if (gui == null)
            return;
        Popup popup = gui.GetComponent<Popup>();
        if (popup != null)
            popup.close();
        else
            Destroy(gui.gameObject);
        gui = null;
    }

    /// <summary>
    /// A Popup takes precedence over a WindowGUI on the same object; an object with neither keeps
    /// its scale.
    /// </summary>
    public static void setComponentScaleX(GameObject go)
    {
        Popup popup = go.GetComponent<Popup>();
        WindowGUI window = go.GetComponent<WindowGUI>();
        if (popup != null)
            popup.setScaleX();
        else if (window != null)
            window.setScaleX();
    }

    public static void playTapSound()
    {
        SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_Tap);
    }

    /// <summary>
    /// Indexed by eControlMethods, so STANDARD (0) and DPAD (1) pick icons 0 and 1.
    /// </summary>
    public Sprite getControlMethodIcon(int method)
    {
        return controlMethodIcons[method];
    }

    // The GUI root covers the screen.
    public float getRootCanvasWidth()
    {
        return Screen.width;
    }

    // Fade and loading screens
    public void CreateFadeGUI(bool isLoading, float time)
    {
        close(ref fadeGUI);
        fadeGUI = create<FadeGUI>("FadeGUI");
        fadeGUI.FadeTime = time;
        fadeGUI.init(isLoading);
    }

    public void CreateSmallFadeGUI()
    {
        // A loading fade of 0.25 s; smallLoadingInit runs after the init(true) that CreateFadeGUI
        // already made.
        CreateFadeGUI(true, 0.25f);
        fadeGUI.smallLoadingInit();
    }

    public void FadeOut(float time)
    {
        // Does nothing when no fade is open.
        if (fadeGUI != null)
            fadeGUI.fadeOut(time);
    }

    public void destroyFadeGUI()
    {
        close(ref fadeGUI);
    }

    // Screens
    public void ShowMainMenuGUI() { close(ref mainMenuGUI); mainMenuGUI = create<MainMenuGUI>("MainMenuGUI"); }
    public void CloseMainMenuGUI() { close(ref mainMenuGUI); }
    public void ShowSettingsGUI() { close(ref settingsGUI); settingsGUI = create<SettingsGUI>("SettingsGUI"); }
    public void CloseSettingsGUI() { close(ref settingsGUI); }

    // Reopens settings (in a new language): its Back saves what changed there.
    public void ReloadSettingsGUI()
    {
        // Settings must be open here, since settingsGUI is dereferenced. changeState then closes
        // the main menu and shows settings, and ShowSettingsGUI closes the old copy before
        // creating the new one.
        settingsGUI.onBack();
        Game.Instance.changeState(eGameState.MainMenu, eGameState.Settings);
    }

    public void ShowSnakeSelectionGUI() { close(ref snakeSelectionGUI); snakeSelectionGUI = create<SnakeSelectionGUI>("SnakeSelectionGUI"); }
    public void CloseSnakeSelectionGUI() { close(ref snakeSelectionGUI); }
    public void ShowSnakeGamblingGUI() { close(ref snakeGamblingGUI); snakeGamblingGUI = create<SnakeGamblingGUI>("SnakeGamblingGUI"); }
    public void CloseSnakeGamblingGUI() { close(ref snakeGamblingGUI); }

    public void CreateHUD() { close(ref Hud); Hud = create<Hud>("Hud"); }
    public void DestroyHUD() { close(ref Hud); }

    /// <summary>
    /// setResults runs on the new instance only after any previous Results has been closed.
    /// </summary>
    public void CreateResults(ResultsData rData, bool needToShowAd)
    {
        close(ref results);
        results = create<Results>("Results");
        results.setResults(rData, needToShowAd);
    }

    public void CloseResults() { close(ref results); }

    // Popups
    public PopupBgrGUI CreatePopupBgrGUI(Transform popup)
    {
        // The background is a sibling under the popup's parent; moving the popup to the last
        // sibling makes the UI draw it above that background.
        PopupBgrGUI bgr = ((GameObject)Instantiate(Resources.Load("GUI/PopupBgrGUI"), popup.parent)).GetComponent<PopupBgrGUI>();
        popup.SetAsLastSibling();
        return bgr;
    }

    public void CreateConfirmPopup(bool earlyInit)
    {
        close(ref confirmPopUp);
        confirmPopUp = create<ConfirmPopUp>("ConfirmPopUp");
        // Index 2 onward is hidden, so a popup with two or fewer buttons keeps all of them.
        confirmPopUp.earlyInit = earlyInit;
        // Yes (OnOk) and No (OnNo) only.
        for (int i = 2; i < confirmPopUp.buttons.Length; i++)
            confirmPopUp.buttons[i].gameObject.SetActive(false);
    }

    public void CreateInfoPopup(string title, string desc, bool skip)
    {
        // Reuses the confirm popup, so it replaces any open confirm or info popup.
        CreateConfirmPopup(false);
        confirmPopUp.setMode(1, skip);
        confirmPopUp.setTitle(title);
        confirmPopUp.setDesc(desc);
    }

    public void destroyConfirmPopup() { close(ref confirmPopUp); }

    public void CreateCreditsPopup() { close(ref creditsPopup); creditsPopup = create<CreditsPopup>("CreditsPopup"); }
    public void destroyCreditsPopup() { close(ref creditsPopup); }
    public void CreateRatingPopup() { close(ref ratingPopup); ratingPopup = create<RatingPopup>("RatingPopup"); }
    public void CloseRatingPopup() { close(ref ratingPopup); }
    public void CreateButterflyRewardPopup() { close(ref butterflyRewardPopup); butterflyRewardPopup = create<ButterflyRewardPopup>("ButterflyRewardPopup"); }
    public void CloseButterflyRewardPopup() { close(ref butterflyRewardPopup); }
    public void CloseEditorVideoAdPopup() { close(ref editorVideoAdPopup); }

    public void CreateMoreGamesPopup()
    {
        // No reference is kept, so nothing in this class closes it and opening it again adds a
        // second copy instead of replacing the first.
        create<MoreGamesPopup>("MoreGamesPopup");
    }

    public void CreateFreeGiftPopup()
    {
        close(ref freeGiftPopup);
        freeGiftPopup = create<FreeGiftPopup>("FreeGiftPopup");
        // Offline passes init(true), and the double button needs both a connection and a ready
        // rewarded video. The text appends the plain reward FREE_GIFT_REWARDS[1], 50, wrapped in
        // the reward-gold colour tag and followed by "@".
        bool online = Util.isActivateNetworkConnection();
        freeGiftPopup.init(!online);
        freeGiftPopup.setReward(GameBalance.FREE_GIFT_REWARDS[1]);
        freeGiftPopup.setDoubleBtn(online && AdManager.Instance.canShowRewardedVideoAd());
        freeGiftPopup.setDesc(Localization.Instance.getText(Constants.eLocStrings.FREE_GIFT_DESC) + " " + Constants.COLORCODES[0] + GameBalance.FREE_GIFT_REWARDS[1] + "</color>@");
    }

    public void CloseFreeGiftPopup() { close(ref freeGiftPopup); }

    public void CreateSnakePurchaseGUI(string desc, string purchaseId)
    {
        close(ref snakePurchaseGUI);
        snakePurchaseGUI = create<SnakePurchaseGUI>("SnakePurchaseGUI");
        snakePurchaseGUI.init(desc, purchaseId);
    }

    public void CloseSnakePurchaseGUI() { close(ref snakePurchaseGUI); }

    public void CreateTutorialPopup(int type, float delay)
    {
        // The coroutine runs on GUI2D; StartCoroutine runs it up to its first yield, so with a
        // delay of 0 or less the popup exists before this call returns.
        StartCoroutine(_createTutorialPopup(type, delay));
    }

    private IEnumerator _createTutorialPopup(int type, float delay)
    {
        if (delay > 0.0f)
            yield return new WaitForSeconds(delay);
        // Like the popups below, it is created without a kept reference, so it is never replaced
        // or closed from here.
        create<TutorialPopup>("TutorialPopup").init(type);
    }

    public void ShowLocalizationGUI(bool fromStart)
    {
        create<LocalizationGUI>("LocalizationGUI").fromStart = fromStart;
    }

    public void CreateUserConsentPopup(int mode)
    {
        create<UserConsentPopup>("UserConsentPopup");
    }
}
