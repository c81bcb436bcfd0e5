/*
 * Holds the fields of a store purchase receipt as plain public data.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class ReceiptInfor
{
    public string orderId;
    public string packageName;
    public string productId;
    public long purchaseTime;
    public int purchaseState;
    public bool autoRenewing;
    /// <summary>
    /// Nested object carrying the payload key and trial and update flags.
    /// </summary>
    public DeveloperPayload developerPayload;
  
}

public class DeveloperPayload
{
    public string developerPayloadKey;
    public bool is_free_trial;
    public bool has_introductory_price_trial;
    public bool is_updated;
}
