/*
 * Plain value describing a store item: its item index, purchase ID, display name and description.
 * Instances made with the default constructor hold item -1 and empty strings.
 */
using UnityEngine;

public struct PurchaseInfo
{
    public int item;
    public string purchaseID;
    public string itemName;
    public string desc;

    public PurchaseInfo(int it = -1)
    {
        item = -1; purchaseID = string.Empty; itemName = string.Empty; desc = string.Empty;
    }

    public PurchaseInfo(int it, string pID, string iName, string desc)
    {
        item = it; purchaseID = pID; itemName = iName; this.desc = desc;
    }
};
