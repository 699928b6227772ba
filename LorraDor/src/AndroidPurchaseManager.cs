/*
 * Implements the game's purchase interface over the activity's in-app billing helper. Initialize
 * takes the helper from the running Activity1 and, when the device reports an internet connection,
 * queries the inventory for every product id on a background thread, then raises
 * ProductInfoReceived. Prices are read from that cached inventory, so GetProductPrize depends on
 * the query having finished. PurchaseProduct starts the purchase flow, consumes the bought or
 * already-owned item and raises ProductObtained with its SKU.
 */
namespace LorraDor
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Android.App;
    using SyveRa;
    using Microsoft.Xna.Framework;
    using Java.Security;

    public class AndroidPurchaseManager : IPurchaseManager
    {
        private ProductObtainedHandler m_productObtainedEvent;
        private Action m_productInfoReceived;

        private IabHelper m_iabHelper;
        private Inventory m_inventory;
        private int m_requestCode;

        /// <summary>
        /// Filled by injection; Initialize calls it, so injection has to happen before Initialize.
        /// </summary>
        [Inject]
        public ISysIndependent m_sysIndependent
        {
            protected get;
            set;
        }

        /// <summary>
        /// Lock-free add: each try combines value onto a snapshot and swaps it in with
        /// CompareExchange. If another thread changed the field meanwhile, the returned value
        /// differs from the snapshot and the loop retries from it.
        /// </summary>
        public event ProductObtainedHandler ProductObtained
        {
            add
            {
                ProductObtainedHandler handler = m_productObtainedEvent;
                ProductObtainedHandler assumed;
                do
                {
                    assumed = handler;
                    ProductObtainedHandler newEvent = (ProductObtainedHandler)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref m_productObtainedEvent, newEvent, assumed);
                }
                while (handler != assumed);
            }
            // Same retry loop with Delegate.Remove; removing a handler that was never added leaves
            // the list unchanged.
            remove
            {
                ProductObtainedHandler handler = m_productObtainedEvent;
                ProductObtainedHandler assumed;
                do
                {
                    assumed = handler;
                    ProductObtainedHandler newEvent = (ProductObtainedHandler)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref m_productObtainedEvent, newEvent, assumed);
                }
                while (handler != assumed);
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern as ProductObtained.
        /// </summary>
        public event Action ProductInfoReceived
        {
            add
            {
                Action handler = m_productInfoReceived;
                Action assumed;
                do
                {
                    assumed = handler;
                    Action newEvent = (Action)Delegate.Combine(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref m_productInfoReceived, newEvent, assumed);
                }
                while (handler != assumed);
            }
            remove
            {
                Action handler = m_productInfoReceived;
                Action assumed;
                do
                {
                    assumed = handler;
                    Action newEvent = (Action)Delegate.Remove(assumed, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref m_productInfoReceived, newEvent, assumed);
                }
                while (handler != assumed);
            }
        }

        public void Initialize()
        {
            Activity1 mainActivity = (Activity1)Game.Activity;
            m_iabHelper = mainActivity.InAppHelper;

            // Without a connection no query runs, m_inventory stays unset and ProductInfoReceived
            // is never raised.
            if (m_sysIndependent.IsInternetConnected() == true)
            {
                Thread thread = new Thread(new ThreadStart(() =>
                {
                    List<string> purchaseIds = new List<string>();
                    foreach (string productId in PurchaseProductIds.InAppPurchaseProductIds)
                    {
                        purchaseIds.Add(productId);
                    }

                    // Runs on the worker thread, so the event below also fires on that thread, not
                    // the game's.
                    m_inventory = m_iabHelper.queryInventory(true, purchaseIds);

                    if (m_productInfoReceived != null)
                    {
                        m_productInfoReceived.Invoke();
                    }
                }));

                thread.Start();
            }
        }

        /// <summary>
        /// Counts the configured ids, not what the inventory query returned.
        /// </summary>
        public int GetNumOfProducts()
        {
            return PurchaseProductIds.InAppPurchaseProductIds.Length;
        }

        /// <summary>
        /// id indexes PurchaseProductIds.InAppPurchaseProductIds; for example, id 0 looks up the
        /// first id's SKU details in the cached inventory.
        /// </summary>
        public string GetProductPrize(int id)
        {
            return m_inventory.getSkuDetails(PurchaseProductIds.InAppPurchaseProductIds[id]).getPrice();
        }

        public void PurchaseProduct(int id)
        {
            // Request codes start at 0 and rise with each launch; the code comes back through
            // Activity1.OnActivityResult into handleActivityResult.
            m_iabHelper.launchPurchaseFlow(Game.Activity, PurchaseProductIds.InAppPurchaseProductIds[id],
                m_requestCode++, new IabHelper.OnIabPurchaseFinishedHandler((result, info) =>
                {
                    // An already-owned item is handled like a fresh purchase, with its purchase
                    // record taken from the inventory that Initialize cached.
                    if (result.isSuccess() || result.getResponse() == IabHelper.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED)
                    {
                        if (result.getResponse() == IabHelper.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED)
                        {
                            info = m_inventory.getPurchase(PurchaseProductIds.InAppPurchaseProductIds[id]);
                        }

                        try
                        {
                            // Consuming lets the same product be bought again. If consume throws,
                            // the catch skips the event, so ProductObtained fires only after
                            // consume returns.
                            m_iabHelper.consume(info);

                            if (m_productObtainedEvent != null)
                            {
                                m_productObtainedEvent.Invoke(info.getSku());
                            }
                        }
                        catch
                        {
                        }

                    }
                }));



        }
    }
}
