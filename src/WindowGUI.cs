/*
 * On screens at least half as wide as they are tall, widens the window to the root canvas width;
 * for example, 1080x1920 gives 0.5625. It then moves any fade overlay to its parent's last sibling
 * so the overlay draws above the others.
 */
using UnityEngine;

public class WindowGUI : BaseGUI
{
    public void setScaleX()
    {
        float w = (float)Screen.width / Screen.height;
        if (w >= 0.5f)
        {
            RectTransform rt = GetComponent<RectTransform>();
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GUI2D.Instance.getRootCanvasWidth());
        }

        if (GUI2D.Instance.fadeGUI != null)
        {
            GUI2D.Instance.fadeGUI.transform.SetAsLastSibling();
        }
    }
}
