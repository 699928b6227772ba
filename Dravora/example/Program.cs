/*
 * Walks once through the facade's calls in order: Init with an activity and an id string, then
 * test mode, then one request each for the gamer uuid, the product list, a purchase and the
 * receipts, then game data, a controller lookup and Shutdown. Each request gets its own
 * PrintingListener, which prints the outcome and keeps the success value in Result. Main reads
 * Result straight after the request call and casts it with JavaCast to the type it expects.
 * IsInitialized is printed before and after Shutdown to show the change.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Dravora.Console.Api;

namespace DravoraExample
{
    /// <summary>
    /// Prints what the store answers: each answer comes back through the listener.
    /// </summary>
    class PrintingListener : Java.Lang.Object, IDravoraResponseListener
    {
        /// <summary>
        /// Label put in front of everything this listener prints, so the output of different
        /// requests can be told apart.
        /// </summary>
        readonly string m_request;

        public PrintingListener(string request)
        {
            m_request = request;
        }

        /// <summary>
        /// Set only by OnSuccess, so it stays null after a cancel or a failure.
        /// </summary>
        public Java.Lang.Object Result { get; private set; }

        public void OnCancel()
        {
            Console.WriteLine(m_request + ": cancelled");
        }

        public void OnFailure(int errorCode, string errorMessage, Bundle optionalData)
        {
            Console.WriteLine(m_request + ": failed " + errorCode + " " + errorMessage);
        }

        public void OnSuccess(Java.Lang.Object result)
        {
            Result = result;
            Console.WriteLine(m_request + ": success");
        }
    }

    class Program
    {
        static void Main(string[] args)
        {
            DravoraFacade facade = DravoraFacade.Instance;
            facade.Init(new Android.App.Activity(), "00000000-0000-0000-0000-00000000abcd");
            facade.SetTestMode();
            Console.WriteLine("initialized: " + facade.IsInitialized);

            var gamer = new PrintingListener("gamer uuid");
            facade.RequestGamerUuid(gamer);
            // The result arrives as a Java.Lang.Object. JavaCast to Java.Lang.String and the
            // explicit string conversion turn it into a C# string.
            Console.WriteLine("gamer uuid: " + (string)gamer.Result.JavaCast<Java.Lang.String>());

            var products = new PrintingListener("product list");
            facade.RequestProductList(new List<Purchasable> { new Purchasable("coins_1000"), new Purchasable("bills_10") }, products);
            // The product list result is cast to a JavaList of Product, and each item is read
            // through the bound getters.
            foreach (Product product in products.Result.JavaCast<JavaList<Product>>())
            {
                Console.WriteLine("product " + product.Identifier + ": " + product.PriceInCents + " cents " + product.CurrencyCode);
            }

            // No variable keeps this listener, so the purchase's Result is never read.
            facade.RequestPurchase(new Purchasable("coins_1000"), new PrintingListener("purchase coins_1000"));

            var receipts = new PrintingListener("receipts");
            facade.RequestReceipts(receipts);
            // The receipts come back as a JSON string, which DravoraEncryptionHelper parses into
            // Receipt objects.
            IList<Receipt> receiptList = new DravoraEncryptionHelper().ParseJSONReceiptResponse((string)receipts.Result.JavaCast<Java.Lang.String>());
            Console.WriteLine("receipts: " + receiptList.Count);

            facade.PutGameData("level", "3");
            facade.PutGameData("coins", "1250");
            Console.WriteLine("game data level: " + facade.GetGameData("level"));
            foreach (KeyValuePair<string, string> pair in facade.AllGameData)
            {
                Console.WriteLine("game data " + pair.Key + " = " + pair.Value);
            }

            // A null from GetControllerByPlayer prints none.
            Console.WriteLine("controller for player 0: " + (DravoraController.GetControllerByPlayer(0) == null ? "none" : "attached"));

            facade.Shutdown();
            Console.WriteLine("initialized: " + facade.IsInitialized);
        }
    }
}
