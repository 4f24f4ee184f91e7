/*
 * Sells gem and coin bundles through Unity IAP and pays out their rewards. Each enable clears the
 * shared static store controller and registers seven products plus a subscription. The store's
 * callback then fills the static fields and writes a currency code and localized prices into the
 * same texts that Start fills from cached GameSetting values. A purchase starts from a UI button
 * whose GameObject name picks a product id. The store then calls ProcessPurchase, which hands the
 * id to addCoinGem to grant coins, gems and PlayerPrefs flags. Buying and restoring both depend on
 * OnInitialized having run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;

public class IAPManagerGem : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// Static, so every instance of this class shares one controller. Null means not initialized,
	/// and OnEnable resets it to force a fresh initialization.
	/// </summary>
	private static IStoreController m_StoreController;

	/// <summary>
	/// Set together with the controller in OnInitialized; RestorePurchases gets the Apple extension
	/// from it.
	/// </summary>
	private static IExtensionProvider m_StoreExtensionProvider;

	/// <summary>
	/// Needs at least six entries, because Start and OnInitialized write indices 0 to 5.
	/// </summary>
	public Text[] arrayCurrencyText;

	/// <summary>
	/// Needs at least six entries; each shows the price of one offer.
	/// </summary>
	public Text[] arrayPriceText;

	private string[] arrayCurrency;

	/// <summary>
	/// Currency code of the last available product seen in OnInitialized, copied into every
	/// currency text.
	/// </summary>
	private string _Currency;

	public static string kProductIDConsumable = "consumable";

	public static string kProductIDNonConsumable = "nonconsumable";

	public static string kProductIDSubscription = "subscription";

	/// <summary>
	/// Store-specific ids of the subscription product, mapped to the Apple App Store and Google
	/// Play in InitializePurchasing.
	/// </summary>
	private static string kProductNameAppleSubscription = "com.cook.cookinggames";

	private static string kProductNameGooglePlaySubscription = "com.cook.cookinggames";

	/// <summary>
	/// Filled by OnInitialized with one localized price string per available product, in
	/// enumeration order. Nothing clears it, so a repeat initialization appends after the earlier
	/// entries and indices 0 to 5 keep the first run's prices.
	/// </summary>
	private List<string> localPriceArray = new List<string>();

	/// <summary>
	/// Set in Awake, so it points at the most recently awakened instance.
	/// </summary>
	public static IAPManagerGem instance
	{
		get;
		set;
	}

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Shows prices cached in GameSetting before the store has answered. The cached array is read
	/// at 0, 1, 2, 6, 7 and 7, so it must hold at least eight entries.
	/// </summary>
	private void Start()
	{
		for (int i = 0; i < 6; i++)
		{
			arrayCurrencyText[i].text = GameSetting.IAP_Currency;
		}
		arrayPriceText[0].text = GameSetting.localPriceArray[0];
		arrayPriceText[1].text = GameSetting.localPriceArray[1];
		arrayPriceText[2].text = GameSetting.localPriceArray[2];
		arrayPriceText[3].text = GameSetting.localPriceArray[6];
		arrayPriceText[4].text = GameSetting.localPriceArray[7];
		arrayPriceText[5].text = GameSetting.localPriceArray[7];
	}

	private void OnEnable()
	{
		// Clearing the controller makes IsInitialized false. InitializePurchasing therefore
		// rebuilds the catalogue and calls UnityPurchasing.Initialize again on every enable.
		m_StoreController = null;
		InitializePurchasing();
	}

	public void InitializePurchasing()
	{
		// This early return only takes effect when the method is called again after OnInitialized,
		// since OnEnable clears the controller first.
		if (this.IsInitialized())
		{
			return;
		}
		// The ids registered here are the only ones the controller knows. BuyProductID looks them
		// up by these exact strings, and ProcessPurchase and addCoinGem compare against the same
		// strings ordinally.
		ConfigurationBuilder configurationBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		configurationBuilder.AddProduct("com.cook.cookinggamescafe.5gems", ProductType.Consumable);
		configurationBuilder.AddProduct("com.cook.cookinggamescafe.45gems", ProductType.Consumable);
		configurationBuilder.AddProduct("com.cook.cookinggamescafe.100gems", ProductType.Consumable);
		configurationBuilder.AddProduct("com.cook.cookinggamescafe.kitchenpack", ProductType.Consumable);
		configurationBuilder.AddProduct("com.cook.cookinggamescafe.restaurantpack", ProductType.Consumable);
		configurationBuilder.AddProduct("com.cook.cookinggamescafe.megachefpack", ProductType.Consumable);
		// Registered as non-consumable, so the store keeps it as owned once bought, unlike the six
		// consumables above.
		configurationBuilder.AddProduct("com.cook.cookinggamescafe.beginnerpack", ProductType.NonConsumable);
		// The subscription uses a generic id plus store-specific ids for the Apple App Store and
		// Google Play, both set to the same string.
		configurationBuilder.AddProduct(IAPManagerGem.kProductIDSubscription, ProductType.Subscription, new IDs
		{
			{ IAPManagerGem.kProductNameAppleSubscription, AppleAppStore.Name },
			{ IAPManagerGem.kProductNameGooglePlaySubscription, GooglePlay.Name }
		});
		// Asynchronous: the outcome arrives later through OnInitialized or OnInitializeFailed on
		// this listener.
		UnityPurchasing.Initialize(this, configurationBuilder);
	}

	private bool IsInitialized()
	{
		// Both the controller and the extension provider must be set; OnInitialized sets them
		// together.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	/// <summary>
	/// Button handler. The product is chosen from the name of the UI object the EventSystem
	/// currently has selected, so each button's GameObject name must match a case exactly. An
	/// unmatched name starts no purchase. The selected object is dereferenced without a check, so
	/// the method must run while a button is selected. For example, a button named 30Gems buys the
	/// product whose id ends in 45gems.
	/// </summary>
	public void buyIAPs(string name)
	{
		SoundManager.instance.SoundButtonClick();
		switch (EventSystem.current.currentSelectedGameObject.name)
		{
		case "5Gems":
			BuyProductID("com.cook.cookinggamescafe.5gems");
			break;
		case "30Gems":
			BuyProductID("com.cook.cookinggamescafe.45gems");
			break;
		case "60Gems":
			BuyProductID("com.cook.cookinggamescafe.100gems");
			break;
		case "juniorpack":
			BuyProductID("com.cook.cookinggamescafe.kitchenpack");
			break;
		case "masterpack":
			BuyProductID("com.cook.cookinggamescafe.restaurantpack");
			break;
		case "sounspack":
			BuyProductID("com.cook.cookinggamescafe.megachefpack");
			break;
		case "btnBuyStarterPack":
			BuyProductID("com.cook.cookinggamescafe.beginnerpack");
			break;
		}
	}

	/// <summary>
	/// Grants the reward for a product id. Gem bundles add gems only, while the three packs add
	/// coins and gems; for example, the restaurant pack id adds 100000 coins and 1000 gems. Each
	/// matched case also plays the purchase sound.
	/// </summary>
	public void addCoinGem(string name)
	{
		switch (name)
		{
		case "com.cook.cookinggamescafe.5gems":
			GameConstan.AddGem(5);
			SoundManager.instance.Sound_BuyIAP();
			break;
		case "com.cook.cookinggamescafe.45gems":
			GameConstan.AddGem(45);
			SoundManager.instance.Sound_BuyIAP();
			break;
		case "com.cook.cookinggamescafe.100gems":
			GameConstan.AddGem(100);
			SoundManager.instance.Sound_BuyIAP();
			break;
		case "com.cook.cookinggamescafe.kitchenpack":
			GameConstan.AddCoin(50000);
			GameConstan.AddGem(500);
			SoundManager.instance.Sound_BuyIAP();
			break;
		case "com.cook.cookinggamescafe.restaurantpack":
			GameConstan.AddCoin(100000);
			GameConstan.AddGem(1000);
			SoundManager.instance.Sound_BuyIAP();
			break;
		case "com.cook.cookinggamescafe.megachefpack":
			GameConstan.AddCoin(200000);
			GameConstan.AddGem(1000);
			SoundManager.instance.Sound_BuyIAP();
			break;
		case "com.cook.cookinggamescafe.beginnerpack":
			GameConstan.AddCoin(4000);
			GameConstan.AddGem(25);
			// This is the same PlayerPrefs key that IAPManagerStarterPack sets when it grants this
			// pack.
			PlayerPrefs.SetInt("is_buy_starter_pack", 1);
			SoundManager.instance.Sound_BuyIAP();
			break;
		}
        // Written after the switch, so it is set for any id passed in, matched or not.
        PlayerPrefs.SetInt("buyAnyThing", 1);
	}

	/// <summary>
	/// Public wrapper over BuyProductID for callers that pass a product id directly.
	/// </summary>
	public void BuyProductWithID(string id)
	{
		BuyProductID(id);
	}

	/// <summary>
	/// Only starts the purchase; rewards are granted later in ProcessPurchase, or OnPurchaseFailed
	/// is called instead. Unknown ids, products the store marks unavailable and any call before
	/// initialization are logged and ignored.
	/// </summary>
	private void BuyProductID(string productId)
	{
		if (this.IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);
			if (product != null && product.availableToPurchase)
			{
				UnityEngine.Debug.Log(string.Format("Purchasing product id : '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				UnityEngine.Debug.Log("Product failed");
			}
		}
		else
		{
			UnityEngine.Debug.Log("Product init failed.");
		}
	}

	/// <summary>
	/// Explicit restore runs only on iPhone and macOS players. Restored transactions are delivered
	/// to ProcessPurchase like new purchases, and the callback only reports whether the restore
	/// request itself succeeded.
	/// </summary>
	public void RestorePurchases()
	{
		if (!this.IsInitialized())
		{
			UnityEngine.Debug.Log("RestorePurchases failed.");
			return;
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			UnityEngine.Debug.Log("RestorePurchases starting");
			IAppleExtensions extension = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			extension.RestoreTransactions(delegate(bool result)
			{
				UnityEngine.Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			UnityEngine.Debug.Log("RestorePurchases failed. Not supported on this platform. Current = " + Application.platform);
		}
	}

	/// <summary>
	/// Store ready: saves the controller and extensions in the shared statics, then rebuilds the
	/// price display. Each available product overwrites _Currency and appends its localized price
	/// to localPriceArray. The six price texts then read entries 0 to 5, which throws if fewer than
	/// six products were available.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		foreach (Product product in controller.products.all)
		{
			if (product.availableToPurchase)
			{
				this._Currency = product.metadata.isoCurrencyCode;
				this.localPriceArray.Add(product.metadata.localizedPrice.ToString());
			}
		}
		for (int i = 0; i < 6; i++)
		{
			this.arrayCurrencyText[i].text = this._Currency;
		}
		this.arrayPriceText[0].text = this.localPriceArray[0];
		this.arrayPriceText[1].text = this.localPriceArray[1];
		this.arrayPriceText[2].text = this.localPriceArray[2];
		this.arrayPriceText[3].text = this.localPriceArray[3];
		this.arrayPriceText[4].text = this.localPriceArray[4];
		this.arrayPriceText[5].text = this.localPriceArray[5];
	}

	/// <summary>
	/// Leaves the statics null, so later purchase and restore calls log and return.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		UnityEngine.Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// Called by the store for each completed or restored transaction. The purchased id is matched
	/// ordinally and passed to addCoinGem; an id with no branch is only logged.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamescafe.5gems", StringComparison.Ordinal))
		{
			UnityEngine.Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			this.addCoinGem("com.cook.cookinggamescafe.5gems");
		}
		else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamescafe.45gems", StringComparison.Ordinal))
		{
			UnityEngine.Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			this.addCoinGem("com.cook.cookinggamescafe.45gems");
		}
		else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamescafe.100gems", StringComparison.Ordinal))
		{
			UnityEngine.Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			this.addCoinGem("com.cook.cookinggamescafe.100gems");
		}
		else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamescafe.2500coins", StringComparison.Ordinal))
		{
			UnityEngine.Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			this.addCoinGem("com.cook.cookinggamescafe.2500coins");
		}
		else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamescafe.4500coins", StringComparison.Ordinal))
		{
			UnityEngine.Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			this.addCoinGem("com.cook.cookinggamescafe.4500coins");
		}
		else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamescafe.10000coins", StringComparison.Ordinal))
		{
			UnityEngine.Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			this.addCoinGem("com.cook.cookinggamescafe.10000coins");
		}
		else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamescafe.kitchenpack", StringComparison.Ordinal))
		{
			UnityEngine.Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			this.addCoinGem("com.cook.cookinggamescafe.kitchenpack");
		}
		else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamescafe.restaurantpack", StringComparison.Ordinal))
		{
			UnityEngine.Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			this.addCoinGem("com.cook.cookinggamescafe.restaurantpack");
		}
		else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamescafe.megachefpack", StringComparison.Ordinal))
		{
			UnityEngine.Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			this.addCoinGem("com.cook.cookinggamescafe.megachefpack");
		}
		else if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamescafe.beginnerpack", StringComparison.Ordinal))
		{
			UnityEngine.Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			this.addCoinGem("com.cook.cookinggamescafe.beginnerpack");
		}
		else
		{
			UnityEngine.Debug.Log("Error no product !");
		}
		// Complete tells Unity IAP the transaction is finished, so it is not delivered again. It
		// is returned even when no branch matched.
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Logs the store-specific id rather than the generic product id; no reward is given.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		UnityEngine.Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
