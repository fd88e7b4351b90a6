/*
 * A tutorial's note. Closing it (OK or a tap outside) completes that tutorial, saves, and resumes a
 * run that was paused for it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPopup : Popup
{
    public Text desc;
    private int tutorial;

    public void init(int type)
    {
        tutorial = type;

        Constants.eLocStrings text = Constants.eLocStrings.TUTORIAL_SOCCER;
        switch (type)
        {
            case (int)Constants.eTutorialTypes.CONGRATULATION: text = Constants.eLocStrings.TUTORIAL_CONGRATULATION; break;
            case (int)Constants.eTutorialTypes.INTERACTIV_MENU: text = Constants.eLocStrings.TUTORIAL_INTERACTIV_MENU; break;
            case (int)Constants.eTutorialTypes.INTERSITIAL_NOTICIE: text = Constants.eLocStrings.TUTORIAL_INTERSITIAL_NOTICIE; break;
        }
        desc.text = Localization.Instance.getText(text);
    }

    public void onOk()
    {
        GUI2D.playTapSound();
        close();
    }

    public override void close()
    {
        User.Instance.completeTutorial(tutorial);
        User.Instance.saveData();

        base.close();

        GameMode gm = Gamelogic.GM();
        if (gm != null && gm.isPaused())
        {
            gm.resume();
        }
    }
}
