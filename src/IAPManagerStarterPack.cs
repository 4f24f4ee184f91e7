/*
 * Sells the one-off starter pack through Unity IAP and pays it out. On each enable it clears its
 * own static controller and registers only the starter pack and a subscription. OnInitialized
 * stores the controller and writes a currency code and localized price into startPackPrice, the
 * label Start fills from cached values. buyIAPs starts the purchase, and ProcessPurchase calls
 * addCoinGem. That grants the reward, sets the same PlayerPrefs flag IAPManagerGem uses and
 * removes this object.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;

public class IAPManagerStarterPack : MonoBehaviour, IStoreListener
{
	/// <summary>
	/// These statics are separate from IAPManagerGem's and shared by every instance of this class.
	/// OnEnable clears the controller, so each enable reinitializes.
	/// </summary>
	private static IStoreController m_StoreController;

	private static IExtensionProvider m_StoreExtensionProvider;

	/// <summary>
	/// Optional: Start and OnInitialized skip it when it is unassigned.
	/// </summary>
	public Text startPackPrice;

	public static string kProductIDConsumable = "consumable";

	public static string kProductIDNonConsumable = "nonconsumable";

	public static string kProductIDSubscription = "subscription";

	private static string kProductNameAppleSubscription = "com.cook.cookinggames";

	private static string kProductNameGooglePlaySubscription = "com.cook.cookinggames";

	public static IAPManagerStarterPack instance
	{
		get;
		set;
	}

	private void Awake()
	{
		IAPManagerStarterPack.instance = this;
	}

	private void Start()
	{
		if (startPackPrice)
		{
			// Shows the cached currency code and the price at GameSetting index 9 until the store
			// answers, so the array must hold at least ten entries.
			startPackPrice.text = GameSetting.IAP_Currency + " " + GameSetting.localPriceArray[9];
		}
	}

	private void OnEnable()
	{
		m_StoreController = null;
		InitializePurchasing();
	}

	public void InitializePurchasing()
	{
		if (this.IsInitialized())
		{
			return;
		}
		ConfigurationBuilder configurationBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		configurationBuilder.AddProduct("com.cook.cookinggamescafe.beginnerpack", ProductType.NonConsumable);
		configurationBuilder.AddProduct(IAPManagerStarterPack.kProductIDSubscription, ProductType.Subscription, new IDs
		{
			{ IAPManagerStarterPack.kProductNameAppleSubscription, AppleAppStore.Name },
			{ IAPManagerStarterPack.kProductNameGooglePlaySubscription, GooglePlay.Name }
		});
		// Asynchronous; the result arrives through OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, configurationBuilder);
	}

	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public void buyIAPs()
	{
		this.BuyProductID("com.cook.cookinggamescafe.beginnerpack");
	}

	/// <summary>
	/// Grants 4000 coins and 25 gems, matching the beginner pack case in IAPManagerGem. Destroy is
	/// deferred to the end of the frame, so the sound call after it still runs.
	/// </summary>
	public void addCoinGem()
	{
		GameConstan.AddCoin(4000);
		GameConstan.AddGem(25);
		PlayerPrefs.SetInt("is_buy_starter_pack", 1);
		UnityEngine.Object.Destroy(base.gameObject);
		SoundManager.instance.Sound_BuyIAP();
	}

	public void BuyProductWithID(string id)
	{
		this.BuyProductID(id);
	}

	/// <summary>
	/// Logs and does nothing if not initialized or if the id is unknown or unavailable. Otherwise
	/// the outcome comes back through ProcessPurchase or OnPurchaseFailed.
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
				UnityEngine.Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			UnityEngine.Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}

	/// <summary>
	/// Restore is only attempted on iPhone and macOS players; restored transactions arrive in
	/// ProcessPurchase.
	/// </summary>
	public void RestorePurchases()
	{
		if (!this.IsInitialized())
		{
			UnityEngine.Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			UnityEngine.Debug.Log("RestorePurchases started ...");
			IAppleExtensions extension = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			extension.RestoreTransactions(delegate(bool result)
			{
				UnityEngine.Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			UnityEngine.Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	/// <summary>
	/// Every available product overwrites the label. With both the starter pack and the
	/// subscription available, the text ends up with whichever is enumerated last.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		foreach (Product product in controller.products.all)
		{
			if (product.availableToPurchase && this.startPackPrice)
			{
				this.startPackPrice.text = product.metadata.isoCurrencyCode + " " + product.metadata.localizedPrice.ToString();
			}
		}
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		UnityEngine.Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// Only the starter pack id grants a reward. Complete is returned in every case, so the store
	/// does not redeliver the transaction.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		if (string.Equals(args.purchasedProduct.definition.id, "com.cook.cookinggamescafe.beginnerpack", StringComparison.Ordinal))
		{
			UnityEngine.Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			this.addCoinGem();
		}
		else
		{
			UnityEngine.Debug.Log("Error no product !");
		}
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		UnityEngine.Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
