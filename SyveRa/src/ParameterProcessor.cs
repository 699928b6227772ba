using System;
using System.Globalization;
using System.Reflection;
using Amazon;
using Amazon.SimpleDB;
using Amazon.SimpleDB.Model;

namespace SyveRa
{
    /// <summary>
    /// Fills parameter objects from a SimpleDB domain: every attribute of the domain's items sets
    /// the public field of the same name (values parsed in the invariant culture); attributes
    /// that name no field are skipped.
    /// </summary>
    public class ParameterProcessor
    {
        private AmazonSimpleDB m_sdb;

        /// <summary>
        /// The answer arrives later, on the SimpleDB client's thread: the fields are set there and
        /// onDone runs after them. A request that fails changes nothing and does not call onDone.
        /// </summary>
        public void ReadFromDB<T>(T data, string domainName, Action onDone)
        {
            if (m_sdb == null)
            {
                m_sdb = AWSClientFactory.CreateAmazonSimpleDBClient("YOUR_AWS_ACCESS_KEY_ID", "YOUR_AWS_SECRET_ACCESS_KEY");
            }

            SimpleDBResponseEventHandler<object, ResponseEventArgs> handlerSelect = null;
            handlerSelect = (sender, args) =>
            {
                m_sdb.OnSimpleDBResponse -= handlerSelect;

                var response = args.Response as SelectResponse;
                if (response != null && response.SelectResult != null)
                {
                    foreach (Item item in response.SelectResult.Item)
                    {
                        foreach (Amazon.SimpleDB.Model.Attribute att in item.Attribute)
                        {
                            FieldInfo field = typeof(T).GetField(att.Name);
                            if (field != null)
                            {
                                field.SetValue(data, Convert.ChangeType(att.Value, field.FieldType, CultureInfo.InvariantCulture));
                            }
                        }
                    }

                    onDone();
                }
            };
            m_sdb.OnSimpleDBResponse += handlerSelect;

            m_sdb.Select(new SelectRequest()
            {
                SelectExpression = "SELECT * FROM " + domainName,
                ConsistentRead = true
            });
        }
    }
}
