/*
 * Holds one shared, fixed table of seven in-app purchase product identifier strings, which other
 * code reads by index.
 */
namespace LorraDor
{
    public class PurchaseProductIds
    {
    /// <summary>
    /// The field is public, static and not readonly, so every caller sees the same array and can
    /// replace its entries; the declared length of seven must equal the number of initializers.
    /// </summary>
    public static string[] InAppPurchaseProductIds = new string[7]{ "com.dalbeno.teslapunk.coins.1",
                                                                    "com.dalbeno.teslapunk.coins.2",
                                                                    "com.dalbeno.teslapunk.coins.3",
                                                                    "com.dalbeno.teslapunk.coins.4",
                                                                    "com.dalbeno.teslapunk.bills.1",
                                                                    "com.dalbeno.teslapunk.bills.2",
                                                                    "com.dalbeno.teslapunk.bills.3"
         };
    }

}
