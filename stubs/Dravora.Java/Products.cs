// Stand-in for the console SDK's Java classes tv.dravora.console.api.Purchasable, Product and Receipt (their Java
// side): plain values.
using Java.Interop;

namespace DravoraJavaSide
{
    [JavaClass("tv/dravora/console/api/Purchasable")]
    public class Purchasable
    {
        [JavaMember("<init>", "(Ljava/lang/String;)V")]
        public Purchasable(string identifier)
        {
            Identifier = identifier;
        }

        [JavaMember("<init>", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V")]
        public Purchasable(string identifier, string encryptedKeyB64, string ivB64, string payloadB64)
        {
            // The encrypted key, IV and payload are dropped, and only the identifier is kept.
            Identifier = identifier;
        }

        public string Identifier { get; private set; }
    }

    [JavaClass("tv/dravora/console/api/Product")]
    public class Product
    {
        readonly string m_identifier;
        readonly int m_priceInCents;
        readonly string m_currencyCode;

        public Product(string identifier, int priceInCents, string currencyCode)
        {
            m_identifier = identifier;
            m_priceInCents = priceInCents;
            m_currencyCode = currencyCode;
        }

        [JavaMember("getIdentifier", "()Ljava/lang/String;")]
        public string getIdentifier()
        {
            return m_identifier;
        }

        [JavaMember("getPriceInCents", "()I")]
        public int getPriceInCents()
        {
            return m_priceInCents;
        }

        [JavaMember("getCurrencyCode", "()Ljava/lang/String;")]
        public string getCurrencyCode()
        {
            return m_currencyCode;
        }
    }

    [JavaClass("tv/dravora/console/api/Receipt")]
    public class Receipt
    {
        readonly string m_identifier;

        public Receipt(string identifier)
        {
            m_identifier = identifier;
        }

        [JavaMember("getIdentifier", "()Ljava/lang/String;")]
        public string getIdentifier()
        {
            return m_identifier;
        }
    }
}
