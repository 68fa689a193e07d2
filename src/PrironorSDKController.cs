/*
 * Holds the SDK controller singleton. Most members are empty, and GetProductPrice returns the id
 * it is given.
 */
using System;
using UnityEngine;
using LitJson;

public class PrironorSDKController {
    public Action<string[]> OnGetRestoreProductIdSuccess;
    private static PrironorSDKController _instance = new PrironorSDKController();

    public PrironorSDKController() {
    }

    public static PrironorSDKController GetInstance() {
        return _instance;
    }

    public void PurchaseProduct(String productId, RequestDelegate reqDelegate) {
        
    }

    public void GetProductInfo(string productIds) {
    }

    /// <summary>
    /// Always shows the localized no-network tip through the SDK alert.
    /// </summary>
    public void ShowAlert(string info = null) {
        SDKUnityCore.instance.ShowAlert(HLocalizationManager.Localize("tip_net_not_connect"));
    }

    /// <summary>
    /// Returns the argument unchanged.
    /// </summary>
    public string GetProductPrice(string produceId) {
        return produceId;
    }

    public void CheckRestore() {
    }

    public void ShowBBS() {
    }
}
