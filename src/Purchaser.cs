/*
 * Sets up in-app purchases. Start registers the remove-ads item, the ten-boost pack and five coin
 * packs, and Unity IAP returns a controller through OnInitialized. Each public Buy method passes a
 * product id to Buy, which starts a purchase only after that controller is set. The store then
 * answers through ProcessPurchase, which credits PlayerPrefs by id, or through OnPurchaseFailed,
 * which only prints. The object survives scene loads, and the static instance points at whichever
 * Purchaser woke last.
 */
using UnityEngine;
using UnityEngine.Purchasing;

namespace CompleteProject
{
    /// <summary>
    /// Persistent coin store. A completed purchase credits its product: coin packs to "Coin_" and the
    /// menu's CoinText, ten boosts to "nose", and remove-ads sets "Ads" to 1. A failed one credits nothing.
    /// </summary>
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        public static Purchaser instance;

        const string RemoveAds = "remove_ads";
        const string Nose10 = "nose_10";
        /// <summary>
        /// Prefix of every coin pack id. ProcessPurchase parses the text after it as the coin
        /// count, so "coin_30000" credits 30000.
        /// </summary>
        const string CoinPack = "coin_";

        /// <summary>
        /// Stays null until OnInitialized runs, and Buy drops any purchase requested before then.
        /// </summary>
        IStoreController store;

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            var builder = ConfigurationBuilder.Instance()
                .AddProduct(RemoveAds, ProductType.NonConsumable)
                .AddProduct(Nose10, ProductType.Consumable);
            foreach (int coins in new[] { 5000, 10000, 30000, 50000, 100000 })
            {
                builder.AddProduct(CoinPack + coins, ProductType.Consumable);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        public void BuyNonConsumable_RemoveAds() { Buy(RemoveAds); }
        public void BuyConsumable_coin5000() { Buy(CoinPack + 5000); }
        public void BuyConsumable_coin10000() { Buy(CoinPack + 10000); }
        public void BuyConsumable_coin30000() { Buy(CoinPack + 30000); }
        public void BuyConsumable_coin50000() { Buy(CoinPack + 50000); }
        public void BuyConsumable_coin100000() { Buy(CoinPack + 100000); }
        public void BuyConsumable_nose10() { Buy(Nose10); }

        void Buy(string productId)
        {
            if (store == null)
            {
                print("store not ready");
                return;
            }
            store.InitiatePurchase(store.WithID(productId));
        }

        public void OnInitialized(IStoreController controller)
        {
            store = controller;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            print("store unavailable: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            string id = e.purchasedProduct.id;
            if (id == RemoveAds)
            {
                PlayerPrefs.SetInt("Ads", 1);
            }
            else if (id == Nose10)
            {
                // An unset boost count reads as 5, so the first pack stores 15.
                PlayerPrefs.SetFloat("nose", PlayerPrefs.GetFloat("nose", 5) + 10);
            }
            else
            {
                // Any id not matched above is handled as a coin pack: with 1200 coins stored,
                // coin_5000 saves 6200.
                int coins = PlayerPrefs.GetInt("Coin_", 0) + int.Parse(id.Substring(CoinPack.Length));
                PlayerPrefs.SetInt("Coin_", coins);
                ShowCaseHandler.instance.CoinText.text = coins.ToString();
            }
            // Complete tells the store the item has been granted, so it is not delivered again.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            print("purchase of " + product.id + " failed: " + reason);
        }
    }
}
