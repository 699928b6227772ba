// Stand-in for the console SDK's Java helper classes tv.dravora.console.api.DravoraEncryptionHelper (the receipts
// answer, plain JSON here, read into receipts) and DravoraPurchaseHelper (a suspended purchase kept in memory).
using System.Collections.Generic;
using System.Text.Json;
using Java.Interop;

namespace DravoraJavaSide
{
    [JavaClass("tv/dravora/console/api/DravoraEncryptionHelper")]
    public class DravoraEncryptionHelper
    {
        [JavaMember("<init>", "()V")]
        public DravoraEncryptionHelper()
        {
        }

        /// <summary>Reads {"receipts":[{"identifier":"..."}, ...]} into receipts.</summary>
        [JavaMember("parseJSONReceiptResponse", "(Ljava/lang/String;)Ljava/util/List;")]
        public List<object> parseJSONReceiptResponse(string response)
        {
            List<object> receipts = new List<object>();
            // If the "receipts" or "identifier" property is missing, GetProperty throws
            // KeyNotFoundException.
            using (JsonDocument document = JsonDocument.Parse(response))
            {
                foreach (JsonElement receipt in document.RootElement.GetProperty("receipts").EnumerateArray())
                {
                    receipts.Add(new Receipt(receipt.GetProperty("identifier").GetString()));
                }
            }
            return receipts;
        }
    }

    [JavaClass("tv/dravora/console/api/DravoraPurchaseHelper")]
    public class DravoraPurchaseHelper
    {
        static string s_suspended;

        [JavaMember("suspendPurchase", "(Landroid/content/Context;Ljava/lang/String;)V")]
        public static void suspendPurchase(object context, string purchasableId)
        {
            // One id is held for the whole process and the context is ignored. A later suspend
            // replaces the earlier one.
            s_suspended = purchasableId;
        }

        [JavaMember("getSuspendedPurchase", "(Landroid/content/Context;)Ljava/lang/String;")]
        public static string getSuspendedPurchase(object context)
        {
            return s_suspended;
        }
    }
}
