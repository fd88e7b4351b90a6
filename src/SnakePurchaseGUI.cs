/*
 * Popup offering one in-app item. init stores the item id, shows the description and store price,
 * and subscribes to IAPManager's purchase-failure event. OnBuy shows a small fade and requests the
 * purchase 0.25 s later. A success runs acceptDelegate, while a failure or a cancel runs
 * cancelDelegate; both remove the fade and close through GUI2D.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Hashtable = System.Collections.Hashtable;

public class SnakePurchaseGUI : Popup
{
    [HideInInspector]
    public string itemID;
    public Text description;
    public Text priceLbl;
    public delegate void AcceptDelegate();
    public AcceptDelegate acceptDelegate;
    public delegate void CancelDelegate();
    public CancelDelegate cancelDelegate;

    /// <summary>
    /// Empty, so tapping the background does nothing and only the buttons or purchase results close
    /// it.
    /// </summary>
    public override void onClosePopup()
    {
    }

    public void init(string d, string item)
    {
        itemID = item;
        description.text = d;
        priceLbl.text = IAPManager.Instance.getItemPrice(item);
        // Call once per popup: close removes this subscription once.
        IAPManager.Instance.onPurchaseFAILED += onPurchaseFailed;
    }

    public void OnBuy()
    {
        GUI2D.playTapSound();
        GUI2D.Instance.CreateSmallFadeGUI();
        StartCoroutine(_startPurchase());
    }

    IEnumerator _startPurchase()
    {
        yield return new WaitForSeconds(0.25f);
        IAPManager.Instance.purchaseItem(itemID);
    }

    public void onPurchaseSuccessful()
    {
        if (acceptDelegate != null)
        {
            acceptDelegate();
        }

        GUI2D.Instance.destroyFadeGUI();
        GUI2D.Instance.CloseSnakePurchaseGUI();
    }

    public void onPurchaseFailed(string item, int response)
    {
        // A failure takes the same path as a user cancel, so cancelDelegate runs for both.
        OnCancel();
    }

    public void OnCancel()
    {
        GUI2D.playTapSound();
        if (cancelDelegate != null)
        {
            cancelDelegate();
        }

        GUI2D.Instance.destroyFadeGUI();
        GUI2D.Instance.CloseSnakePurchaseGUI();
    }

    public override void close()
    {
        // Unsubscribes before base.close destroys the object.
        IAPManager.Instance.onPurchaseFAILED -= onPurchaseFailed;
        base.close();
    }
}
