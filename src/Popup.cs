/*
 * Base class for modal popups. On Start it creates a dimming background, runs the subclass's
 * create hook and then scales the popup horizontally. A static stack holds the background images
 * of all open popups so only the top one shows. A tap on the background calls onClosePopup, which
 * subclasses override to ignore.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Popup : BaseGUI
{
    [HideInInspector]
    public PopupBgrGUI bgr;
    /// <summary>
    /// Static, so nested popups share it; createBgr pushes and destroyPopup pops, one of each per
    /// popup.
    /// </summary>
    private static Stack<Image> backGrounds = new Stack<Image>();

    private void Start()
    {
        createBgr();

        // Runs after createBgr, so overrides can rely on bgr being set.
        create();

        GUI2D.setComponentScaleX(gameObject);
    }

    private void createBgr()
    {
        bgr = GUI2D.Instance.CreatePopupBgrGUI(transform);
        bgr.backDelegate += onClosePopup;

        Image bgrImg = bgr.GetComponentInChildren<Image>();
        Image lastImg = backGrounds.Count > 0 ? backGrounds.Peek() : null;
        if(lastImg != null)
        {
            // With popup A open, opening B makes A's background fully transparent; closing B pops
            // B's image and sets A's back to opaque white.
            lastImg.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        }
        backGrounds.Push(bgrImg);
    }

	public virtual void create()
	{

	}

    public void destroyPopup()
    {
        if (bgr != null)
        {
            // Assumes this popup is the top one, because Pop removes whatever image is on top.
            Image popedImage = backGrounds.Count > 0 ? backGrounds.Pop() : null;
            Image curImage = backGrounds.Count > 0 ? backGrounds.Peek() : null;

            if (curImage != null)
            {
                curImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }

            bgr.backDelegate -= onClosePopup;

            Destroy(bgr.gameObject);
        }

        // With bgr cleared, a second call skips the stack, so close after destroyPopup does not
        // pop twice.
        bgr = null;
    }

    public virtual void close()
    {
        destroyPopup();
        Destroy(gameObject);
    }

    public virtual void onClosePopup()
    {
        close();
    }

    public void setScaleX()
    {
        // At 1920x1080 the ratio is 1.78, above 4/3, so the width becomes the root canvas width;
        // 1024x768 is exactly 4/3 and is left unchanged.
        float screenRatio = (float)Screen.width / Screen.height;

        if (screenRatio > (4.0f / 3.0f))
        {
            RectTransform rect = GetComponent<RectTransform>();
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GUI2D.Instance.getRootCanvasWidth());
        }
    }
}
