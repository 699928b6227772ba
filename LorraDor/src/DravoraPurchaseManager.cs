/*
 * Two listener classes turn the store's Java callbacks into C# events: one hands over the product
 * list and the other a raw response string. DravoraPurchaseManager uses them. Initialize requests
 * the product list and caches it, and the other methods read that cache by index, so the product
 * list must arrive before a purchase or receipt check can find its product. PurchaseProduct
 * encrypts a JSON request under a fresh AES key that is wrapped with the app's RSA public key, and
 * it accepts the reply only if the decrypted uuid matches the one it sent. CheckPurchase decrypts
 * the receipt list and looks for the product's identifier. Both report their outcome through
 * ProductObtained or PurchaseError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.OS;
using Dravora.Console.Api;
using Org.Json;
using SyveRa;
using Android.Util;
using System.Security.Cryptography;
using Java.Security;
using Java.Security.Spec;
using Java.Security.Interfaces;
using Java.Security.Cert;
using Javax.Crypto.Spec;
using Javax.Crypto;

namespace LorraDor
{
    /// <summary>
    /// Adapts the store's product-list callback into C# events; each handler fires only if
    /// something has subscribed, otherwise the callback is dropped.
    /// </summary>
    public class ProductListResponseListener : Java.Lang.Object, IDravoraResponseListener
    {
        public event Action Cancel;

        public event Action<string> Failure;

        public event Action<List<Product>> Success;

        // implement IDravoraResponseListener
        public void OnCancel()
        {
            if (this.Cancel != null)
            {
                this.Cancel();
            }
        }

        // implement IDravoraResponseListener
        public void OnFailure(int errorCode, string errorMessage, Bundle optionalData)
        {
            // Only the message reaches subscribers; errorCode and optionalData are dropped.
            if (this.Failure != null)
            {
                this.Failure(errorMessage);
            }
        }

        // implement IDravoraResponseListener
        public void OnSuccess(Java.Lang.Object result)
        {
            if (this.Success != null)
            {
                // The Java result is cast to a Java list of Product and copied item by item into a
                // managed List, so subscribers get an ordinary .NET list; an empty store list
                // gives an empty List.
                var products = Android.Runtime.Extensions.JavaCast<Android.Runtime.JavaList<Product>>(result);
                var returnValue = new List<Product>();
                foreach (var product in products)
                    returnValue.Add(product);
                this.Success(returnValue);
            }
        }
    }

    /// <summary>
    /// Same adapter shape as the list listener, but the success result is a Java string; it serves
    /// both purchase replies and receipt replies.
    /// </summary>
    public class ProductPurchaseResponseListener : Java.Lang.Object, IDravoraResponseListener
    {
        public event Action Cancel;

        public event Action<string> Failure;

        public event Action<string> Success;

        // implement IDravoraResponseListener
        public void OnCancel()
        {
            if (this.Cancel != null)
            {
                this.Cancel();
            }
        }

        // implement IDravoraResponseListener
        public void OnFailure(int errorCode, string errorMessage, Bundle optionalData)
        {
            if (this.Failure != null)
            {
                this.Failure(errorMessage);
            }
        }

        // implement IDravoraResponseListener
        public void OnSuccess(Java.Lang.Object result)
        {
            if (this.Success != null)
            {
                // The Java string is converted to a .NET string before being handed to
                // subscribers, who parse it as JSON.
                var sresult = Android.Runtime.Extensions.JavaCast<Java.Lang.String>(result);
                this.Success((string)sresult);
            }
        }
    }

    /// <summary>
    /// Talks to the DRAVORA store for the single in-app product: it loads the product list, sends
    /// encrypted purchases and checks receipts.
    /// </summary>
    public class DravoraPurchaseManager : IPurchaseManager
    {
        // in app purchase lists and events
        private List<Purchasable> m_productIds;
        /// <summary>
        /// Stays null until the product-list request succeeds; the methods below index into it by
        /// product index.
        /// </summary>
        private List<Product> m_products = null;

        public event ProductObtainedHandler ProductObtained;
        public event Action PurchaseError;
        public event Action ProductInfoReceived;

        private ProductListResponseListener m_productListListener;
        private ProductPurchaseResponseListener m_productPurchaseListener;

        /// <summary>
        /// Each CheckPurchase call replaces this with a fresh listener, so handlers from an earlier
        /// check are not carried over.
        /// </summary>
        private ProductPurchaseResponseListener m_productReceiptListener;

        private string m_productGuid;

        /// <summary>
        /// Encrypted purchase request built by PurchaseProduct and handed to the store.
        /// </summary>
        private Purchasable m_purchasable;

        public DravoraPurchaseManager()
        {
            // Only the first configured product id goes into the list, so only that product is
            // requested from the store.
            m_productIds = new List<Purchasable>
            {
                new Purchasable(PurchaseProductIds.InAppPurchaseProductIds[0])
            };
            m_productGuid = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Starts the asynchronous product-list request; m_products is filled and
        /// ProductInfoReceived raised only when the store answers with success, while failure or
        /// cancel leave the cache as it was because no handlers are attached for them.
        /// </summary>
        public void Initialize()
        {
            m_productListListener = new ProductListResponseListener();
            m_productListListener.Success += (products) =>
            {
                this.m_products = products;

                if (this.ProductInfoReceived != null)
                {
                    ProductInfoReceived();
                }
            };

            DravoraFacade.Instance.RequestProductList(m_productIds, m_productListListener);
        }

        public void CheckPurchase(int id)
        {
            // Requires the product list from Initialize; the product's Identifier is captured here
            // for matching against receipts later.
            var product = this.m_products[id];

            // make sure we can obtain receipts before trying purchase
            m_productReceiptListener = new ProductPurchaseResponseListener();
            // On success the response string is parsed as JSON and decrypted with the app's public
            // key into a receipt list; the first receipt whose Identifier equals this product's
            // raises ProductObtained and returns.
            m_productReceiptListener.Success += receiptResponse =>
            {
                var mPublicKey = GetPublicKey();

                var encryptionHelper = new DravoraEncryptionHelper();
                IList<Receipt> receipts = null;
                try
                {
                    JSONObject res = new JSONObject(receiptResponse);
                    receipts = encryptionHelper.DecryptReceiptResponse(res, mPublicKey);

                    if (receipts != null)
                    {
                        for (var index = 0; index < receipts.Count; ++index)
                        {
                            // make sure that the receipt is associated with the
                            // product for this index; we are iterating through
                            // the receipts in order from the cloud
                            if (receipts[index].Identifier == product.Identifier && ProductObtained != null)
                            {
                                ProductObtained(PurchaseProductIds.InAppPurchaseProductIds[0]);
                                return;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

                // Reached when no receipt matched, the list was null, ProductObtained had no
                // subscriber, or parsing or decryption threw.
                OnPurchaseError();
            };
            m_productReceiptListener.Failure += message =>
            {
                OnPurchaseError();
            };
            m_productReceiptListener.Cancel += () =>
            {
                OnPurchaseError();
            };
            DravoraFacade.Instance.RequestReceipts(m_productReceiptListener);
        }

        public int GetNumOfProducts()
        {
            // Returns 0 until the product list has arrived.
            if (m_products != null)
                return m_products.Count;
            else
                return 0;
        }

        /// <summary>
        /// Gets the string of price + currency for a product as retrieved from the store.
        /// </summary>
        /// <param name="id">Product index (only the first product is currently queried)</param>
        /// <returns>this produce as a formatted price with currency code</returns>
        public string GetProductPrize(int id)
        {
            // Returns null until products arrive, which callers use to leave the price unshown.
            if (m_products != null && m_products.Count > 0)
            {
                // Prices come in cents: for example 199 becomes 1.99f, which ToStringIC formats
                // and then joins to the currency code with a space.
                float val = m_products[0].PriceInCents / 100.0f;

                return val.ToStringIC() + " " + m_products[0].CurrencyCode;
            }

            return null;
        }

        /// <summary>
        /// Builds an RSA public key from the bytes the game activity exposes as ApplicationKey,
        /// parsed as an X.509 encoded key; purchase encryption and response decryption both use it.
        /// </summary>
        private Java.Security.IPublicKey GetPublicKey()
        {
            Activity1 activity= (Activity1)Microsoft.Xna.Framework.Game.Activity;

            // Convert the key into a publickey object
            X509EncodedKeySpec specification = new X509EncodedKeySpec(activity.ApplicationKey);
            KeyFactory kf = KeyFactory.GetInstance("RSA");
            IPublicKey pubKey = kf.GeneratePublic(specification);

            return pubKey;
        }

        /// <summary>
        /// Hybrid encryption: the request JSON is AES-encrypted under a random one-off key and IV,
        /// and only the short AES key is RSA-encrypted with the public key, since RSA with PKCS#1
        /// padding can only encrypt a small block.
        /// </summary>
        public void PurchaseProduct(int id)
        {
            // With an empty product list no request is sent and PurchaseError is raised instead.
            if (m_products.Count > 0)
            {
                var product = m_products[id];

                // Get the public key and cipher objects
                var mPublicKey = GetPublicKey();

                // The same SecureRandom instance supplies the uuid, the AES key and the IV.
                SecureRandom random = SecureRandom.GetInstance("SHA1PRNG");
                // A random 64-bit value in hexadecimal (255 would give FF); the store echoes it
                // back encrypted, and it is compared below to tie the reply to this request.
                string uniqueId = random.NextLong().ToString("X");

                JSONObject purchaseRequest = new JSONObject();
                purchaseRequest.Put("uuid", uniqueId);
                purchaseRequest.Put("identifier", product.Identifier);
                string purchaseRequestJson = purchaseRequest.ToString();

                // 16 bytes give an AES-128 key, and 16 bytes is also the AES block size that the
                // CBC IV must have.
                byte[] keyBytes = new byte[16];
                random.NextBytes(keyBytes);
                SecretKeySpec key = new SecretKeySpec(keyBytes, "AES");

                byte[] ivBytes = new byte[16];
                random.NextBytes(ivBytes);
                IvParameterSpec iv = new IvParameterSpec(ivBytes);

                // Requests the BC provider explicitly; CBC with PKCS5 padding pads the UTF-8 JSON
                // up to a multiple of 16 bytes.
                Javax.Crypto.Cipher aesCipher = Javax.Crypto.Cipher.GetInstance("AES/CBC/PKCS5Padding", "BC");
                aesCipher.Init(Javax.Crypto.CipherMode.EncryptMode, key, iv);
                byte[] payloadBytes = aesCipher.DoFinal(System.Text.Encoding.UTF8.GetBytes(purchaseRequestJson));

                Javax.Crypto.Cipher rsaCipher = Javax.Crypto.Cipher.GetInstance("RSA/ECB/PKCS1Padding", "BC");
                rsaCipher.Init(Javax.Crypto.CipherMode.EncryptMode, mPublicKey);
                byte[] keyBytesEncrypted = rsaCipher.DoFinal(keyBytes);

                // The RSA-wrapped key, the IV in the clear and the encrypted payload are each
                // Base64 encoded for transport alongside the product identifier.
                m_purchasable = new Purchasable(
                        product.Identifier,
                        System.Convert.ToBase64String(keyBytesEncrypted),
                        System.Convert.ToBase64String(ivBytes),
                        System.Convert.ToBase64String(payloadBytes));

                // first we setup our listener then we request the purchase
                m_productPurchaseListener = new ProductPurchaseResponseListener();

                // implement defining the callback function
                m_productPurchaseListener.Success += (response) =>
                {
                    // The reply is accepted only if it carries key and iv fields and its decrypted
                    // uuid equals the one sent; anything else falls through to PurchaseError.
                    JSONObject organizedResponse = new JSONObject(response);

                    // Check to see if the response contains the encrypted key and IV bytes
                    var encryptionHelper = new DravoraEncryptionHelper();

                    if (organizedResponse.Has("key") && organizedResponse.Has("iv"))
                    {
                        string responseUuid = encryptionHelper.DecryptPurchaseResponse(organizedResponse, mPublicKey);

                        // match up the request guid and the one we got back
                        // this is very important to check with DRAVORA servers
                        if (responseUuid == uniqueId && ProductObtained != null)
                        {
                            ProductObtained(PurchaseProductIds.InAppPurchaseProductIds[0]);
                            return;
                        }
                    }
                    OnPurchaseError();
                };
                m_productPurchaseListener.Failure += message =>
                {
                    OnPurchaseError();
                };
                m_productPurchaseListener.Cancel += () =>
                {
                    OnPurchaseError();
                };

                // The listener is fully wired before the request is made, so no callback can
                // arrive without handlers.
                DravoraFacade.Instance.RequestPurchase(m_purchasable, m_productPurchaseListener);
            }
            else
                OnPurchaseError();
        }

        /// <summary>
        /// Single exit for every failure path; does nothing when nobody has subscribed.
        /// </summary>
        private void OnPurchaseError()
        {
            if (PurchaseError != null)
            {
                PurchaseError();
            }  
        }

    }
}
