/*
 * Plain value describing a store item: its item index, purchase ID, display name and description.
 * The one-argument constructor holds the given item (-1 by default) and empty strings.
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
        item = it; purchaseID = string.Empty; itemName = string.Empty; desc = string.Empty;
    }

    public PurchaseInfo(int it, string pID, string iName, string desc)
    {
        item = it; purchaseID = pID; itemName = iName; this.desc = desc;
    }
};
