/*
 * Closing the credits, by the close hook or by Escape, reopens settings and then destroys the
 * credits popup.
 */
using UnityEngine;

public class CreditsPopup : Popup {

    public override void onClosePopup()
    {
        GUI2D.Instance.ShowSettingsGUI();
        GUI2D.Instance.destroyCreditsPopup();
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            onClosePopup();
        }
    }

}
