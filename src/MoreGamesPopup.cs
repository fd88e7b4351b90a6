/*
 * Shows a popup that promotes another game and opens its store link when tapped. create fills the
 * label when the popup starts, adding the first MORE_GAMES entry's coin reward while
 * User.isGameCheckedOut is false. onCheck grants that reward when User.gameCheckedOut returns
 * true, then opens the URL, or shows a no-internet warning when there is no connection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections;
using Hashtable = System.Collections.Hashtable;
using GalnoDex;

public class MoreGamesPopup : Popup
{
    public Text checkOutLbl;

    public override void create()
    {
        if (!User.Instance.isGameCheckedOut(Constants.eGalnoDexGames.HTRP))
        {
            // The reward value is wrapped in a rich-text color tag, which renders as color only
            // when the Text has rich text enabled.
            checkOutLbl.text = Localization.Instance.getText(Constants.eLocStrings.MOREGAMES_CHECKOUT) + Localization.Instance.getText(Constants.eLocStrings.REWARD) + ": <color=#FFD800FF>" + GameBalance.MORE_GAMES[0].reward + "</color>@";
        }
        else
        {
            checkOutLbl.text = Localization.Instance.getText(Constants.eLocStrings.MOREGAMES_CHECKOUT);
        }
    }

    public void onCheck()
    {
        GUI2D.playTapSound();
        if (Util.isActivateNetworkConnection())
        {
            // Coins are added and saved before Application.OpenURL, so they are stored before
            // focus moves to the browser or store.
            if (User.Instance.gameCheckedOut(Constants.eGalnoDexGames.HTRP))
            {
                User.Instance.addCoin(GameBalance.MORE_GAMES[0].reward);
                User.Instance.saveData();
                // Drops the reward text so the label no longer offers a reward that has just been
                // paid.
                checkOutLbl.text = Localization.Instance.getText(Constants.eLocStrings.MOREGAMES_CHECKOUT);
            }

            Application.OpenURL(GameBalance.MORE_GAMES[0].URL);
        }
        else
        {
            GUI2D.Instance.CreateInfoPopup(Localization.Instance.getText(Constants.eLocStrings.WARNING), Localization.Instance.getText(Constants.eLocStrings.NOINTERNET), true);
        }
    }
}
