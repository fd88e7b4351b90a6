/*
 * Asks whether the ads may be personalized: accepting stores UserWantToSeeAD 1, declining 2; either
 * answer is handed to AdManager and saved. It closes only with an answer.
 */
using UnityEngine;
using GalnoDex;

public class UserConsentPopup : Popup
{
    public void onAccept()
    {
        answer(1);
    }

    public void onDecline()
    {
        answer(2);
    }

    private void answer(int wantToSeeAD)
    {
        GUI2D.playTapSound();

        User.Instance.UserWantToSeeAD = wantToSeeAD;
        AdManager.Instance.setNonPersonalizeAds(wantToSeeAD == 2);
        User.Instance.saveData();

        close();
    }

    public override void onClosePopup()
    {
    }
}
