using System.Collections;
using UnityEngine;

public class RatingPopup : Popup
{
    public void onRate()
    {
        GUI2D.Instance.StartCoroutine(openURL());

        User.Instance.RatingState = 1;
        User.Instance.saveData();

        _close();
    }

    IEnumerator openURL()
    {
#if UNITY_IOS
        Application.OpenURL("itms-apps://itunes.apple.com/app/id" + Constants.APPLE_ID);
#else
        Application.OpenURL("market://details?id=com.galnodex.sneck");
#endif
        yield return 0;
    }

    public void onDismiss()
    {
        User.Instance.RatingState = 2;
        User.Instance.saveData();

        _close();
    }

    public void onNever()
    {
        User.Instance.RatingState = 999;
        User.Instance.saveData();

        _close();
    }

    private void _close()
    {
        GUI2D.Instance.CloseRatingPopup();
    }

    public override void onClosePopup()
    {
    }

    private void Update()
    {
#if !UNITY_IOS
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            onDismiss();
        }
#endif
    }
}
