/*
 * The class the engine starts (the scene root, Game.prefab). Start loads the profile (User.Instance
 * also applies its graphics quality), starts the texts in the user's language, the ads, the battery
 * setting and the menu music, shows the splash and then the main menu, with the language picker
 * over it on a first start (no language set yet). changeState closes the screen of one state and
 * opens the next; a run is started by Gamelogic.
 */
using UnityEngine;
using System.Collections;
using GalnoDex;

public class Game : MonoBehaviour
{
    public static Game Instance;

    // Indexed by Constants.eMenuWorld.
    public Transform[] menuWorlds;

    private AudioSource menuMusic;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        Localization.Instance.init(User.Instance.SupportedLang);
        AdManager.Instance.init(false);
        Util.setBatterySaveMode(User.Instance.BatterySaveMode);
        playMenuMusic();

        GUI2D.Instance.CreateFadeGUI(false, 0.0f);
        GUI2D.Instance.fadeGUI.splashInit();
        StartCoroutine(_splash());
    }

    private IEnumerator _splash()
    {
        yield return new WaitForSeconds(1.0f);
        GUI2D.Instance.ShowMainMenuGUI();

        if (!User.Instance.isLangSet)
        {
            GUI2D.Instance.ShowLocalizationGUI(true);
        }
    }

    public void changeState(eGameState from, eGameState to, int extra = -1)
    {
        switch (from)
        {
            case eGameState.MainMenu: GUI2D.Instance.CloseMainMenuGUI(); break;
            case eGameState.Settings: GUI2D.Instance.CloseSettingsGUI(); break;
            case eGameState.SnakeSelection: GUI2D.Instance.CloseSnakeSelectionGUI(); break;
            case eGameState.SnakeGambling: GUI2D.Instance.CloseSnakeGamblingGUI(); break;
            case eGameState.Ingame: playMenuMusic(); break;
        }

        switch (to)
        {
            case eGameState.MainMenu: GUI2D.Instance.ShowMainMenuGUI(); break;
            case eGameState.Settings: GUI2D.Instance.ShowSettingsGUI(); break;
            case eGameState.SnakeSelection: GUI2D.Instance.ShowSnakeSelectionGUI(); break;
            case eGameState.SnakeGambling: GUI2D.Instance.ShowSnakeGamblingGUI(); break;
            case eGameState.Ingame:
                stopMenuMusic();
                Gamelogic.Instance.startGame();
                break;
        }
    }

    public void playMenuMusic()
    {
        menuMusic = SoundManager.Instance.PlayMusic(SoundManager.eSoundClip2D.mus_Menu);
    }

    public void stopMenuMusic()
    {
        if (menuMusic != null)
        {
            menuMusic.Stop();
            menuMusic = null;
        }
    }

    // Grants a paid (or restored) store item: [0] premium, [1] the store's snake, [2] coins.
    public void purchaseSucceeded(string id, bool restored)
    {
        if (id == Constants.PURCHASES[0].purchaseID)
        {
            User.Instance.PremiumUser = true;
        }
        else if (id == Constants.PURCHASES[1].purchaseID)
        {
            User.Instance.addSnake(Constants.PURCHASES[1].item);
        }
        else if (id == Constants.PURCHASES[2].purchaseID)
        {
            User.Instance.addCoin(Constants.PURCHASES[2].item);
        }
        User.Instance.saveData();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        AdManager.Instance.onPause(pauseStatus);
    }
}
