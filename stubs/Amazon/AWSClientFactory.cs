// Stand-in for the Amazon AWS SDK's client factory (Amazon.AWSClientFactory): hands out the in-process
// SimpleDB client. The keys are taken and not used.
using Amazon.SimpleDB;

namespace Amazon
{
    public static class AWSClientFactory
    {
        public static AmazonSimpleDB CreateAmazonSimpleDBClient(string awsAccessKey, string awsSecretAccessKey)
        {
            return new AmazonSimpleDBClient();
        }
    }
}
