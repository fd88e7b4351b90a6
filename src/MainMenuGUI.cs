/*
 * The main menu: play a run in the chosen game mode, settings, snake selection, the game mode
 * choice and, once Results has found the free gift due (User.IsBonusTaken), the free gift popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuGUI : WindowGUI
{
    public Text gameModeLbl;
    public Text coinLbl;
    public Button freeGiftBtn;

    private void Start()
    {
        updateGameMode();
        GUI2D.Instance.FadeOut(0.75f);
    }

    private void Update()
    {
        freeGiftBtn.gameObject.SetActive(User.Instance.IsBonusTaken);
        coinLbl.text = User.Instance.Coin + "@";
    }

    private void updateGameMode()
    {
        gameModeLbl.text = ((eGameModes)User.Instance.getGameMode()).ToString().ToUpper();
    }

    public void onPlay()
    {
        GUI2D.playTapSound();
        Game.Instance.changeState(eGameState.MainMenu, eGameState.Ingame);
    }

    public void onSettings()
    {
        GUI2D.playTapSound();
        Game.Instance.changeState(eGameState.MainMenu, eGameState.Settings);
    }

    public void onSnakeSelection()
    {
        GUI2D.playTapSound();
        Game.Instance.changeState(eGameState.MainMenu, eGameState.SnakeSelection);
    }

    public void onFreeGift()
    {
        GUI2D.playTapSound();
        if (User.Instance.IsBonusTaken)
        {
            GUI2D.Instance.CreateFreeGiftPopup();
        }
    }

    public void onGameMode()
    {
        GUI2D.playTapSound();
        User.Instance.setGameMode((eGameModes)((User.Instance.getGameMode() + 1) % (int)eGameModes.MAX));
        User.Instance.saveData();
        updateGameMode();
    }
}
