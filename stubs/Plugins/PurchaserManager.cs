// Stand-in for the billing plugin's purchaser (PurchaserManager): not the vendor's code. This
// machine has no store: it answers unpaid, so a restore finds no purchase. Each call is logged.
using UnityEngine;

public class PurchaserManager : MonoBehaviour
{
	public void Prironor_RestorePurchase()
	{
		Debug.Log("[PurchaserManager] RestorePurchase: no purchase found");
	}
}
