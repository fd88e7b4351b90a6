/*
 * Background behind a popup that forwards its onClose event to whatever handlers Popup attached to
 * backDelegate.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupBgrGUI : MonoBehaviour
{
    public static int InstanceCounter = 0;
    public delegate void BackDelegate();

    public BackDelegate backDelegate;

    public void onClose()
    {
        if(backDelegate != null)
        {
            backDelegate();
        }
    }
}
