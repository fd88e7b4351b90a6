/*
 * The in-app store. It asks the billing service to buy or restore items and hands its answers on:
 * a paid purchase is granted through Game and ends the open SnakePurchaseGUI; a failed one raises
 * onPurchaseFAILED; a restore raises onRestorePurchaseOK with the restored ids, comma separated.
 * It sits on the scene root (Game.prefab).
 */
using UnityEngine;
using Billing;

public class IAPManager : MonoBehaviour
{
    public static IAPManager Instance;

    public delegate void PurchaseFailedDelegate(string item, int response);
    public PurchaseFailedDelegate onPurchaseFAILED;
    public delegate void RestorePurchaseOKDelegate(string ids);
    public RestorePurchaseOKDelegate onRestorePurchaseOK;

    private void Awake()
    {
        Instance = this;
    }

    public void purchaseItem(string id)
    {
        BillingClient.Purchase(id, onPurchaseSucceeded, onPurchaseFailed);
    }

    public void restorePurchases()
    {
        BillingClient.Restore(onRestoreFinished);
    }

    public string getItemPrice(string id)
    {
        return BillingClient.GetPrice(id);
    }

    /// <summary>
    /// The billing service's answer for a paid purchase.
    /// </summary>
    public void onPurchaseSucceeded(string id)
    {
        Game.Instance.purchaseSucceeded(id, false);

        if (GUI2D.Instance.SnakePurchaseGUI != null)
        {
            GUI2D.Instance.SnakePurchaseGUI.onPurchaseSuccessful();
        }
    }

    private void onPurchaseFailed(string id, int response)
    {
        if (onPurchaseFAILED != null)
        {
            onPurchaseFAILED(id, response);
        }
    }

    private void onRestoreFinished(string ids)
    {
        if (onRestorePurchaseOK != null)
        {
            onRestorePurchaseOK(ids);
        }
    }
}
