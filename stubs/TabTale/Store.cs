// Stand-in for the publisher SDK's store: billing answers unpaid (nothing is owned, a purchase never
// succeeds), the product config maps an id to itself, the inventory is a state model; purchase and restore
// signals.
// For tests only: BillingService.PaidForTests (nothing else sets it) makes IsPurchased answer true and a
// purchase the test reports through IAPPurchaseDoneSignal succeed.
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.signal.impl;

namespace TabTale
{
	public interface IBillingService
	{
		bool IsPurchased(string iapId);
		string GetLocalizedPriceString(string iapId);
	}

	public class BillingService : IBillingService
	{
		// For tests only: set true to answer every product as bought. Cleared by Host.Reset.
		public static bool PaidForTests;

		static BillingService()
		{
			Host.ResetHooks.Add(() => PaidForTests = false);
		}

		public bool IsPurchased(string iapId)
		{
			return PaidForTests;
		}

		public string GetLocalizedPriceString(string iapId)
		{
			return "$1.99";
		}
	}

	public enum BuyItemResultCode
	{
		Success,
		Failed,
	}

	public class BuyItemResult
	{
		public BuyItemResultCode resultCode;
	}

	// The answer of StoreManager.BuyItem: Done calls back with the result once the store has answered.
	public class BuyItemPromise
	{
		BuyItemResult result;
		Action<BuyItemResult> onDone;

		internal void Answer(BuyItemResult answer)
		{
			result = answer;
			if (onDone != null)
				onDone(result);
		}

		public void Done(Action<BuyItemResult> onDone)
		{
			this.onDone = onDone;
			if (result != null && onDone != null)
				onDone(result);
		}
	}

	public class StoreManager
	{
		readonly List<BuyItemPromise> pending = new List<BuyItemPromise>();

		[Inject]
		public IAPPurchaseDoneSignal purchaseDoneSignal { get; set; }

		[PostConstruct]
		public void Init()
		{
			purchaseDoneSignal.AddListener(OnPurchaseDone);
		}

		// No store here: a purchase waits for the store's report (IAPPurchaseDoneSignal, which only a
		// test dispatches as the SDK would) and succeeds only if the billing stand-in is set paid.
		public BuyItemPromise BuyItem(string itemId)
		{
			Debug.Log("[StoreManager] BuyItem " + itemId + ": waiting for the store");
			BuyItemPromise promise = new BuyItemPromise();
			pending.Add(promise);
			return promise;
		}

		void OnPurchaseDone(PurchaseIAPResult report)
		{
			bool paid = report.result == PurchaseIAPResultCode.Success && BillingService.PaidForTests;
			List<BuyItemPromise> answered = new List<BuyItemPromise>(pending);
			pending.Clear();
			foreach (BuyItemPromise promise in answered)
				promise.Answer(new BuyItemResult { resultCode = paid ? BuyItemResultCode.Success : BuyItemResultCode.Failed });
		}
	}

	public enum PurchaseIAPResultCode
	{
		Success,
		Failed,
	}

	public class PurchaseIAPResult
	{
		public PurchaseIAPResultCode result;
	}

	public class IAPPurchaseDoneSignal : Signal<PurchaseIAPResult>
	{
	}

	public class RequestRestoreSignal : Signal
	{
	}

	public class PurchasesRestoredSignal : Signal
	{
	}

	// The SDK's restore button: a click asks the store to restore purchases.
	public class RestoreButtonView : GameView
	{
		[Inject]
		public RequestRestoreSignal requestRestoreSignal { get; set; }

		public void OnClick()
		{
			requestRestoreSignal.Dispatch();
		}
	}

	public class IAPConfigData
	{
		public string id;
		public string iapId;
		public string name;
		public string description;
		public string store;
		public bool consumable;
		public bool noAdsIap;
	}

	// No config database: each product's IAP id is its own id.
	public class IAPConfigModel
	{
		public string GetIAPId(string id)
		{
			return id;
		}
	}

	public class ItemConfigData
	{
		public string id;
		public string name;
		public string iapConfigId;
		public string category;
	}

	// No config database: each item is described by its own id.
	public class ItemConfigModel
	{
		public ItemConfigData GetItem(string id)
		{
			return new ItemConfigData { id = id, name = id, iapConfigId = id };
		}
	}

	public class InventoryStateData : IStateData
	{
		public Dictionary<string, int> items = new Dictionary<string, int>();
	}

	public class InventoryStateModel : StateModel<InventoryStateData>
	{
		public bool HasItem(string itemId)
		{
			int quantity;
			return _data.items.TryGetValue(itemId, out quantity) && quantity > 0;
		}

		public void SetQuantity(string itemId, int quantity)
		{
			_data.items[itemId] = quantity;
			Save();
		}
	}
}
