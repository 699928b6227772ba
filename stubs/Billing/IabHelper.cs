// Stand-in for the in-app billing helper (IabHelper, a C# port of Google Play's billing sample helper; the
// billing service): setup succeeds, the inventory holds details for each SKU asked for, a purchase answers
// as cancelled by the user unless a test has set PurchasesPay, and consuming an owned purchase succeeds.
// Each answer goes to the Android log.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Util;

namespace LorraDor
{
    public class IabHelper
    {
        public const int BILLING_RESPONSE_RESULT_OK = 0;
        public const int BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7;
        public const int IABHELPER_USER_CANCELLED = -1005;

        // The price every SKU shows in the stand-in store.
        private const string StandInPrice = "$0.99";

        /// <summary>
        /// Off: every purchase answers that the user cancelled it. Only a test sets it, to have purchases
        /// paid.
        /// </summary>
        public static bool PurchasesPay = false;

        public delegate void OnIabSetupFinishedHandler(IabResult result);

        public delegate void OnIabPurchaseFinishedHandler(IabResult result, Purchase info);

        // The purchases bought and not yet consumed, by SKU.
        private readonly Dictionary<string, Purchase> m_owned = new Dictionary<string, Purchase>();
        private bool m_debugLog;

        /// <summary>
        /// Both arguments are ignored, so no public key is kept and no purchase signature is ever
        /// checked, as the real helper would do.
        /// </summary>
        public IabHelper(Context ctx, string base64PublicKey)
        {
        }

        public void enableDebugLogging(bool enable)
        {
            m_debugLog = enable;
        }

        /// <summary>
        /// The listener gets success at once on the calling thread, before startSetup returns; the
        /// real helper binds to the billing service and answers later.
        /// </summary>
        public void startSetup(OnIabSetupFinishedHandler listener)
        {
            IabResult result = new IabResult(BILLING_RESPONSE_RESULT_OK, "Setup successful.");
            Log.Info("IabHelper", "setup: " + result);
            listener(result);
        }

        /// <summary>
        /// Purchases finish at once, so no activity result is ever the helper's.
        /// </summary>
        public bool handleActivityResult(int requestCode, int resultCode, Intent data)
        {
            return false;
        }

        /// <summary>
        /// No setup is needed here, unlike the real helper, which throws when setup has not
        /// finished; owned purchases are only those bought in this run.
        /// </summary>
        public Inventory queryInventory(bool querySkuDetails, List<string> moreSkus)
        {
            Inventory inventory = new Inventory();
            lock (m_owned)
            {
                foreach (Purchase purchase in m_owned.Values)
                {
                    inventory.m_purchases[purchase.getSku()] = purchase;
                }
            }
            if (querySkuDetails && moreSkus != null)
            {
                foreach (string sku in moreSkus)
                {
                    inventory.m_skuDetails[sku] = new SkuDetails(StandInPrice);
                }
            }
            Log.Info("IabHelper", "queryInventory: " + inventory.m_skuDetails.Count + " SKU details at " + StandInPrice + ", " + inventory.m_purchases.Count + " owned");
            return inventory;
        }

        /// <summary>
        /// Answers at once without starting the store's purchase activity.
        /// </summary>
        public void launchPurchaseFlow(Activity act, string sku, int requestCode, OnIabPurchaseFinishedHandler listener)
        {
            IabResult result;
            Purchase purchase = null;
            lock (m_owned)
            {
                if (m_owned.ContainsKey(sku))
                {
                    result = new IabResult(BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED, "Item Already Owned");
                }
                else if (PurchasesPay)
                {
                    purchase = new Purchase(sku);
                    m_owned.Add(sku, purchase);
                    result = new IabResult(BILLING_RESPONSE_RESULT_OK, "Success");
                }
                else
                {
                    result = new IabResult(IABHELPER_USER_CANCELLED, "User canceled.");
                }
            }
            Log.Info("IabHelper", "purchase " + sku + ": " + result);
            listener(result, purchase);
        }

        public void consume(Purchase itemInfo)
        {
            lock (m_owned)
            {
                if (itemInfo == null || !m_owned.Remove(itemInfo.getSku()))
                {
                    Log.Info("IabHelper", "consume: not owned");
                    throw new InvalidOperationException("Error consuming: the item is not owned.");
                }
            }
            Log.Info("IabHelper", "consume " + itemInfo.getSku() + ": Success");
        }
    }

    public class IabResult
    {
        private readonly int m_response;
        private readonly string m_message;

        public IabResult(int response, string message)
        {
            m_response = response;
            m_message = message;
        }

        public int getResponse()
        {
            return m_response;
        }

        public bool isSuccess()
        {
            return m_response == IabHelper.BILLING_RESPONSE_RESULT_OK;
        }

        public override string ToString()
        {
            return "IabResult: " + m_message + " (response: " + m_response + ")";
        }
    }

    public class Inventory
    {
        internal readonly Dictionary<string, SkuDetails> m_skuDetails = new Dictionary<string, SkuDetails>();
        internal readonly Dictionary<string, Purchase> m_purchases = new Dictionary<string, Purchase>();

        public SkuDetails getSkuDetails(string sku)
        {
            SkuDetails details;
            m_skuDetails.TryGetValue(sku, out details);
            return details;
        }

        public Purchase getPurchase(string sku)
        {
            Purchase purchase;
            m_purchases.TryGetValue(sku, out purchase);
            return purchase;
        }
    }

    public class SkuDetails
    {
        private readonly string m_price;

        public SkuDetails(string price)
        {
            m_price = price;
        }

        public string getPrice()
        {
            return m_price;
        }
    }

    public class Purchase
    {
        private readonly string m_sku;

        public Purchase(string sku)
        {
            m_sku = sku;
        }

        public string getSku()
        {
            return m_sku;
        }
    }
}
