/*
 * A dialog with up to six buttons. setMode picks the button layout and create applies it. OnOk,
 * OnNo and OnCancel each play a tap sound unless earlyInit is set, run their optional delegate,
 * then ask GUI2D to destroy the popup. Each delegate runs before that destroy call.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPopUp : Popup
{

    public Text TitleLbl, DescLbl;
    public Button[] buttons;
    public bool earlyInit;

    private int infoMode;

    public DeclineDelegate declineDelegate;
    public AcceptDelegate acceptDelegate;
    public CancelDelegate cancelDelegate;

    private bool canCloseByOverTap = true;

    public void setMode(int mode, bool enableSkipMode = true)
    {
        infoMode = mode;
        canCloseByOverTap = enableSkipMode;
    }

    public override void create()
    {
        // setMode must run before create to take effect; any mode other than 1 or 2 leaves the
        // buttons as the prefab has them.
        switch (infoMode)
        {
            case 1:
                // Mode 1 shows only the single acknowledge button at index 2.
                buttons[0].gameObject.SetActive(false);
                buttons[1].gameObject.SetActive(false);
                buttons[2].gameObject.SetActive(true);
                if (earlyInit)
                {
                    Text lbl = buttons[2].gameObject.GetComponentInChildren<Text>();
                    lbl.text = "OK";
                }
                break;
            case 2:
                // Mode 2 hides the first three buttons and shows the next three, so buttons needs
                // at least six entries.
                for (int i = 0; i < 3; i++)
                    buttons[i].gameObject.SetActive(false);
                for (int i = 3; i < 6; i++)
                    buttons[i].gameObject.SetActive(true);
                break;
        }

    }

    public delegate void DeclineDelegate();

    public delegate void AcceptDelegate();

    public delegate void CancelDelegate();

    public void OnNo()
    {
        if (!earlyInit)
        {
            GUI2D.playTapSound();
        }
        if (declineDelegate != null)
        {
            declineDelegate();
        }
        GUI2D.Instance.destroyConfirmPopup();
    }

    public void OnOk()
    {
        if (!earlyInit)
        {
            GUI2D.playTapSound();
        }
        if (acceptDelegate != null)
        {
            acceptDelegate();
        }
        GUI2D.Instance.destroyConfirmPopup();
    }

    public void OnCancel()
    {
        if (!earlyInit)
        {
            GUI2D.playTapSound();
        }
        if (cancelDelegate != null)
        {
            cancelDelegate();
        }
        GUI2D.Instance.destroyConfirmPopup();
    }

    public override void onClosePopup()
    {
        // A tap outside the popup counts as No only when setMode allowed it, and allowing it is
        // the default.
        if (canCloseByOverTap)
            OnNo();
    }

    public void setTitle(string title)
    {
        TitleLbl.text = title;
    }

    public void setDesc(string desc)
    {
        DescLbl.text = desc;
    }

    private void Update()
    {
        // Escape always cancels, even when closing by a tap outside the popup is disabled.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            OnCancel();
        }
    }
}
