/*
 * Counts down 15 seconds of frame time and shows the whole seconds left, so 14.3 shows as 14. At
 * zero it invokes any subscribed finish handlers and asks GUI2D to close it, returning before the
 * label is written.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorVideoAdPopup : Popup
{
    public delegate void OnRewVideoAdFinished();
    public OnRewVideoAdFinished onRewVideoAdFinished;

    public Text counterLbl;

    private float counter = 15;

    private void Update()
    {
        counter -= Time.deltaTime;

        if (counter <= 0f)
        {
            videoEnded();
            return;
        }

        counterLbl.text = (int)counter + string.Empty;
    }

    public override void onClosePopup()
    {
    }

    private void videoEnded()
    {
        if (onRewVideoAdFinished != null)
        {
            onRewVideoAdFinished();
        }
        GUI2D.Instance.CloseEditorVideoAdPopup();
    }
}
