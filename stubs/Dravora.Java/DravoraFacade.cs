// Stand-in for the console SDK's Java class tv.dravora.console.api.DravoraFacade (its Java side, which the binding in
// Dravora/ reaches through the JNI stand-in): a store that lists the products it is asked for, answers every
// purchase unpaid (cancelled) and has no receipts; game data kept in memory for the process.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Util;
using Java.Interop;

namespace DravoraJavaSide
{
    /// <summary>
    /// init only stores the developer UUID and sets the flag that isInitialized reports; the
    /// context is ignored and nothing is checked.
    /// </summary>
    [JavaClass("tv/dravora/console/api/DravoraFacade")]
    public class DravoraFacade
    {
        const string Tag = "DravoraFacade";

        /// <summary>The price, in cents, the store stand-in gives every product.</summary>
        public const int PriceInCents = 99;
        public const string CurrencyCode = "USD";
        public const string GamerUuid = "00000000-0000-0000-0000-000000000001";

        static readonly DravoraFacade s_instance = new DravoraFacade();

        readonly Dictionary<string, string> m_gameData = new Dictionary<string, string>();
        string m_developerUuid;
        bool m_initialized;
        /// <summary>
        /// setTestMode sets this flag, and nothing here reads it, so test mode changes no answer.
        /// </summary>
        bool m_testMode;

        [JavaMember("getInstance", "()Ltv/dravora/console/api/DravoraFacade;")]
        public static DravoraFacade getInstance()
        {
            return s_instance;
        }

        [JavaMember("init", "(Landroid/content/Context;Ljava/lang/String;)V")]
        public void init(object context, string developerUuid)
        {
            m_developerUuid = developerUuid;
            m_initialized = true;
            Log.Info(Tag, "init developer " + developerUuid);
        }

        [JavaMember("isInitialized", "()Z")]
        public bool isInitialized()
        {
            return m_initialized;
        }

        [JavaMember("setTestMode", "()V")]
        public void setTestMode()
        {
            m_testMode = true;
            Log.Info(Tag, "test mode");
        }

        [JavaMember("shutdown", "()V")]
        public void shutdown()
        {
            m_initialized = false;
            Log.Info(Tag, "shutdown");
        }

        [JavaMember("putGameData", "(Ljava/lang/String;Ljava/lang/String;)V")]
        public void putGameData(string key, string value)
        {
            lock (m_gameData)
            {
                m_gameData[key] = value;
            }
        }

        [JavaMember("getGameData", "(Ljava/lang/String;)Ljava/lang/String;")]
        public string getGameData(string key)
        {
            lock (m_gameData)
            {
                string value;
                m_gameData.TryGetValue(key, out value);
                return value;
            }
        }

        [JavaMember("getAllGameData", "()Ljava/util/Map;")]
        public Dictionary<object, object> getAllGameData()
        {
            lock (m_gameData)
            {
                Dictionary<object, object> map = new Dictionary<object, object>();
                foreach (KeyValuePair<string, string> pair in m_gameData)
                {
                    map[pair.Key] = pair.Value;
                }
                return map;
            }
        }

        [JavaMember("requestGamerUuid", "(Ltv/dravora/console/api/DravoraResponseListener;)V")]
        public void requestGamerUuid(object listener)
        {
            Log.Info(Tag, "gamer uuid " + GamerUuid);
            // The listener is called right away on the caller's thread, and it always gets the
            // same fixed GamerUuid.
            JNIEnv.Invoke(listener, "onSuccess", "(Ljava/lang/Object;)V", GamerUuid);
        }

        /// <summary>Answers with one product for each purchasable asked for.</summary>
        [JavaMember("requestProductList", "(Ljava/util/List;Ltv/dravora/console/api/DravoraResponseListener;)V")]
        public void requestProductList(List<object> purchasables, object listener)
        {
            List<object> products = new List<object>();
            foreach (Purchasable purchasable in purchasables)
            {
                products.Add(new Product(purchasable.Identifier, PriceInCents, CurrencyCode));
                Log.Info(Tag, "product " + purchasable.Identifier + " " + PriceInCents + " " + CurrencyCode);
            }
            JNIEnv.Invoke(listener, "onSuccess", "(Ljava/lang/Object;)V", products);
        }

        /// <summary>Every purchase goes unpaid: the gamer cancels it.</summary>
        [JavaMember("requestPurchase", "(Ltv/dravora/console/api/Purchasable;Ltv/dravora/console/api/DravoraResponseListener;)V")]
        public void requestPurchase(Purchasable purchasable, object listener)
        {
            Log.Info(Tag, "purchase " + purchasable.Identifier + ": cancelled, unpaid");
            JNIEnv.Invoke(listener, "onCancel", "()V");
        }

        /// <summary>Answers with the receipts as JSON text, here none: {"receipts":[]}.</summary>
        [JavaMember("requestReceipts", "(Ltv/dravora/console/api/DravoraResponseListener;)V")]
        public void requestReceipts(object listener)
        {
            Log.Info(Tag, "receipts: none");
            JNIEnv.Invoke(listener, "onSuccess", "(Ljava/lang/Object;)V", "{\"receipts\":[]}");
        }
    }
}
