/*
 * Purchase entries read from the FurnitureItemData config, with the payment method given as text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;




public enum Purchase
{
    Gold,
    AD,
    Diamond
}

[Serializable]
public class FurniturePurchaseItem : ISerializationCallbackReceiver
{
    public string furniture;
    public string Acquire;
    public Purchase purchase;

    public int num;
    public void OnAfterDeserialize()
    {
        // Runs after Unity fills the fields; Acquire must name a Purchase member exactly (Gold, AD
        // or Diamond), or Enum.Parse throws.
        purchase = (Purchase)System.Enum.Parse(typeof(Purchase), this.Acquire);
    }

    public void OnBeforeSerialize()
    {
    }
}

public class FurniturePurchaseItems
{
    public List<FurniturePurchaseItem> PurchaseItems;
}
