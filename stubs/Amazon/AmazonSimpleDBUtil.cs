// Stand-in for the AWS SDK's SimpleDB helper (Amazon.SimpleDB.Util.AmazonSimpleDBUtil): zero padding, so
// that numbers stored as strings sort in number order.
using System.Globalization;

namespace Amazon.SimpleDB.Util
{
    public static class AmazonSimpleDBUtil
    {
        public static string EncodeZeroPadding(int number, int maxNumDigits)
        {
            return number.ToString(CultureInfo.InvariantCulture).PadLeft(maxNumDigits, '0');
        }
    }
}
