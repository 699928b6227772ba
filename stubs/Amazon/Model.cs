// Stand-in for the Amazon SimpleDB request and response model of the AWS SDK (Amazon.SimpleDB.Model).
using System.Collections.Generic;

namespace Amazon.SimpleDB.Model
{
    public class Attribute
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class Item
    {
        public Item()
        {
            Attribute = new List<Attribute>();
        }

        public string Name { get; set; }
        public List<Attribute> Attribute { get; set; }
    }

    public class SelectRequest
    {
        public string SelectExpression { get; set; }
        public bool ConsistentRead { get; set; }
    }

    /// <summary>
    /// Unlike the SDK's class, this SelectResult carries no NextToken, since the stub returns every
    /// match in one answer.
    /// </summary>
    public class SelectResult
    {
        public SelectResult()
        {
            Item = new List<Item>();
        }

        public List<Item> Item { get; set; }
    }

    public class SelectResponse
    {
        public SelectResult SelectResult { get; set; }
    }

    public class ReplaceableAttribute
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public bool Replace { get; set; }

        public ReplaceableAttribute WithName(string name)
        {
            Name = name;
            return this;
        }

        public ReplaceableAttribute WithValue(string value)
        {
            Value = value;
            return this;
        }

        public ReplaceableAttribute WithReplace(bool replace)
        {
            Replace = replace;
            return this;
        }
    }

    public class PutAttributesRequest
    {
        public PutAttributesRequest()
        {
            Attribute = new List<ReplaceableAttribute>();
        }

        public string DomainName { get; set; }
        public string ItemName { get; set; }
        public List<ReplaceableAttribute> Attribute { get; set; }
    }

    public class PutAttributesResponse
    {
    }
}
