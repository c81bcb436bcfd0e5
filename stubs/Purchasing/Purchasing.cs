// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid; only a test's StoreStandIn switches make it pay or hold a subscription receipt.
using System.Collections.Generic;

// The game reads Result where only UnityEngine is imported (SubscriptionUI), so it sits outside UnityEngine.Purchasing.
public enum Result
{
	True,
	False
}

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	// The stand-in's test hooks (not Unity's).
	public static class StoreStandIn
	{
		// The next purchase is paid (then it resets to false); otherwise every purchase fails.
		public static bool PayNext;

		// When initialization completes (the first frame) the subscription products hold a receipt of an active, auto-renewing subscription.
		public static bool SubscriptionReceipt;

		static StoreStandIn()
		{
			StandIn.OnReset += () =>
			{
				PayNext = false;
				SubscriptionReceipt = false;
			};
		}
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller);

		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase(string productId);
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public ProductType type { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public bool hasReceipt { get; internal set; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();

		public Product WithID(string id)
		{
			return all.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly ProductCollection products = new ProductCollection();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.all.Add(new Product { definition = new ProductDefinition { id = id, type = type } });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		// Initialization always succeeds; as in Unity IAP the store answers later (on the next frame's Update), never inside Initialize.
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			GameObject go = new GameObject("[UnityPurchasing]");
			Object.DontDestroyOnLoad(go);
			StoreInitializer initializer = go.AddComponent<StoreInitializer>();
			initializer.m_Listener = listener;
			initializer.m_Controller = new StoreController(listener, builder.products);
		}
	}

	class StoreInitializer : MonoBehaviour
	{
		internal IStoreListener m_Listener;
		internal IStoreController m_Controller;

		void Update()
		{
			Destroy(gameObject);
			foreach (Product p in m_Controller.products.all)
				p.hasReceipt = p.definition.type == ProductType.Subscription && StoreStandIn.SubscriptionReceipt;
			m_Listener.OnInitialized(m_Controller);
		}
	}

	class StoreController : IStoreController
	{
		readonly IStoreListener m_Listener;

		public ProductCollection products { get; private set; }

		public StoreController(IStoreListener listener, ProductCollection products)
		{
			m_Listener = listener;
			this.products = products;
		}

		public void InitiatePurchase(string productId)
		{
			Product product = products.WithID(productId);
			if (!StoreStandIn.PayNext)
			{
				Debug.Log("[Store] purchase of " + productId + " failed (not paid)");
				m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			StoreStandIn.PayNext = false;
			product.hasReceipt = true;
			Debug.Log("[Store] purchase of " + productId + " paid");
			m_Listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
		}
	}

	public class SubscriptionManager
	{
		readonly Product m_Product;

		public SubscriptionManager(Product product, string intro_json)
		{
			m_Product = product;
		}

		// A receipt here is always an active, auto-renewing subscription.
		public SubscriptionInfo getSubscriptionInfo()
		{
			return new SubscriptionInfo(m_Product.hasReceipt ? Result.True : Result.False);
		}
	}

	public class SubscriptionInfo
	{
		readonly Result m_Subscribed;

		internal SubscriptionInfo(Result subscribed)
		{
			m_Subscribed = subscribed;
		}

		public Result isSubscribed()
		{
			return m_Subscribed;
		}

		public Result isAutoRenewing()
		{
			return m_Subscribed;
		}
	}
}
