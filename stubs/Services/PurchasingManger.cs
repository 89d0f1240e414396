// Stand-in for the billing service (Unity IAP in the game): nothing can be bought here, so every purchase
// and restore answers unpaid and the success action is never called.
using System;
using UnityEngine;

public class PurchasingManger : Singleton<PurchasingManger> {
	public void BuyConsumable(int index, Action onSuccess) {
		Debug.Log("billing stand-in: purchase " + index + " unpaid");
	}

	public void RestorePurchases(Action onSuccess) {
		Debug.Log("billing stand-in: nothing to restore");
	}
}
