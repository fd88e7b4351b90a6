/*
 * The snake selection: browse every snake, select an owned one, buy the store's snake, go to the
 * gambling machine, or back. Snakes won in the gambling since the player last left it are marked NEW;
 * leaving this screen marks them seen.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one browsed snake number, and updateSnake redraws every label, badge and button from it
/// after each change. The selected snake is User.LastSelectedSnake, saved at once whenever onSelect
/// or a finished purchase sets it. Both ways out call SnakeGambling.updateOldSnakes before changing
/// the game state.
/// </summary>
public class SnakeSelectionGUI : WindowGUI
{
    public Text nameLbl;
    public Text categoryLbl;
    public RectTransform newBadge;
    public RectTransform selectedBadge;
    public Button selectBtn;
    public Button buyBtn;
    /// <summary>
    /// The browsed snake runs from 1 to the count of GameBalance.getSnakes(), and onNext and onPrev
    /// keep it in that range.
    /// </summary>
    private int snake;

    private void Start()
    {
        snake = User.Instance.LastSelectedSnake;
        updateSnake();
        GUI2D.Instance.FadeOut(0.75f);
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            onBack();
        }
    }

    private void updateSnake()
    {
        SnakeInfo si = GameBalance.getSnakeInfo(snake);
        bool owned = User.Instance.hasSnake(snake);
        bool selected = snake == User.Instance.LastSelectedSnake;

        nameLbl.text = si.name;
        // The category picks both the color code and the localized text, counted from
        // SNAKE_CAT_COMMON, so those texts must follow eSnakeCategory's order.
        categoryLbl.text = Constants.SNAKE_COLOR_CODES[(int)si.sCategory] + Localization.Instance.getText(Constants.eLocStrings.SNAKE_CAT_COMMON + (int)si.sCategory) + "</color>";
        newBadge.gameObject.SetActive(owned && SnakeGambling.isNewSnake(snake));
        selectedBadge.gameObject.SetActive(selected);
        selectBtn.gameObject.SetActive(owned && !selected);
        buyBtn.gameObject.SetActive(!owned && snake == Constants.PURCHASES[1].item);
    }

    public void onNext()
    {
        GUI2D.playTapSound();
        // Wraps forward: with 10 snakes, 3 gives 4 and 10 gives 10 % 10 + 1 = 1.
        snake = snake % GameBalance.getSnakes().Length + 1;
        updateSnake();
    }

    public void onPrev()
    {
        GUI2D.playTapSound();
        // Wraps back: with 10 snakes, 1 gives (1 + 8) % 10 + 1 = 10 and 5 gives 13 % 10 + 1 = 4.
        snake = (snake + GameBalance.getSnakes().Length - 2) % GameBalance.getSnakes().Length + 1;
        updateSnake();
    }

    public void onSelect()
    {
        GUI2D.playTapSound();
        if (User.Instance.hasSnake(snake))
        {
            User.Instance.LastSelectedSnake = snake;
            User.Instance.saveData();
        }
        updateSnake();
    }

    public void onBuy()
    {
        GUI2D.playTapSound();
        GUI2D.Instance.CreateSnakePurchaseGUI(Constants.PURCHASES[1].desc, Constants.PURCHASES[1].purchaseID);
        // Hooks the popup just created, so onSnakePurchased runs when that popup calls its accept
        // delegate.
        GUI2D.Instance.SnakePurchaseGUI.acceptDelegate += onSnakePurchased;
    }

    // Game.purchaseSucceeded has granted the snake; it becomes the selected one.
    private void onSnakePurchased()
    {
        User.Instance.LastSelectedSnake = Constants.PURCHASES[1].item;
        User.Instance.saveData();
        snake = User.Instance.LastSelectedSnake;
        updateSnake();
    }

    public void onGambling()
    {
        GUI2D.playTapSound();
        SnakeGambling.updateOldSnakes();
        Game.Instance.changeState(eGameState.SnakeSelection, eGameState.SnakeGambling);
    }

    public void onBack()
    {
        GUI2D.playTapSound();
        SnakeGambling.updateOldSnakes();
        Game.Instance.changeState(eGameState.SnakeSelection, eGameState.MainMenu);
    }
}
