// Stand-in for the Amazon SimpleDB client of the AWS SDK: a small working replacement in process. Each new
// client reads the domains from simpledb.json under the app's data folder (XDG_DATA_HOME), or from the
// shipped simpledb.json beside this assembly on a fresh data folder; every put writes them back there.
// PutAttributes adds or replaces values, Select evaluates
// SELECT output FROM domain [WHERE ...] [ORDER BY attr [ASC|DESC]] [LIMIT n] with =, !=, <, >, <=, >=,
// IN (...), IS [NOT] NULL, AND, OR and parentheses, comparing strings as SimpleDB does (by their bytes).
// Each answer is raised through OnSimpleDBResponse on a worker thread, one per request, in order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text;
using System.Threading.Tasks;
using Amazon.SimpleDB.Model;

namespace Amazon.SimpleDB
{
    public class AmazonSimpleDBClient : AmazonSimpleDB
    {
        // domain name -> item name -> the item's attributes (a name may hold several values)
        private static Dictionary<string, Dictionary<string, List<Model.Attribute>>> s_domains;
        private static readonly object s_domainsLock = new object();

        private static string SavedFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LorraDor", "simpledb.json"); }
        }

        /// <summary>
        /// Each new client reloads the store from the saved file, or from the shipped one when
        /// nothing was saved yet, and replaces what every client shares.
        /// </summary>
        public AmazonSimpleDBClient()
        {
            lock (s_domainsLock)
            {
                string file = File.Exists(SavedFile) ? SavedFile : Path.Combine(AppContext.BaseDirectory, "simpledb.json");
                s_domains = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, List<Model.Attribute>>>>(File.ReadAllText(file));
            }
        }

        private readonly object m_lock = new object();
        private Task m_lastAnswer = Task.CompletedTask;

        public event SimpleDBResponseEventHandler<object, ResponseEventArgs> OnSimpleDBResponse;

        /// <summary>
        /// request.ConsistentRead is not read. The select runs after every earlier request of this
        /// client, so it always sees their puts.
        /// </summary>
        public void Select(SelectRequest request)
        {
            Console.WriteLine("SimpleDB Select: " + request.SelectExpression);
            Answer(() => new SelectResponse() { SelectResult = new SelectStatement(request.SelectExpression).Run() });
        }

        public void PutAttributes(PutAttributesRequest request)
        {
            StringBuilder line = new StringBuilder("SimpleDB PutAttributes: " + request.DomainName + " '" + request.ItemName + "'");
            foreach (ReplaceableAttribute attribute in request.Attribute)
            {
                line.Append(" " + attribute.Name + "='" + attribute.Value + "'" + (attribute.Replace ? " (replace)" : ""));
            }
            Console.WriteLine(line);
            Answer(() =>
            {
                lock (s_domainsLock)
                {
                    // An unknown domain is created here, while SimpleDB answers with a
                    // NoSuchDomain error until CreateDomain has run.
                    Dictionary<string, List<Model.Attribute>> items = GetItems(request.DomainName, true);
                    List<Model.Attribute> item;
                    if (!items.TryGetValue(request.ItemName, out item))
                    {
                        item = new List<Model.Attribute>();
                        items.Add(request.ItemName, item);
                    }
                    foreach (ReplaceableAttribute attribute in request.Attribute.Where(a => a.Replace))
                    {
                        item.RemoveAll(a => a.Name == attribute.Name);
                    }
                    foreach (ReplaceableAttribute attribute in request.Attribute)
                    {
                        if (!item.Any(a => a.Name == attribute.Name && a.Value == attribute.Value))
                        {
                            item.Add(new Model.Attribute() { Name = attribute.Name, Value = attribute.Value });
                        }
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(SavedFile));
                    File.WriteAllText(SavedFile, JsonSerializer.Serialize(s_domains));
                }
                return new PutAttributesResponse();
            });
        }

        /// <summary>
        /// Does the work on a worker thread after the earlier requests of this client, then raises the
        /// event with the response, or with the exception when the request failed.
        /// </summary>
        private void Answer(Func<object> work)
        {
            lock (m_lock)
            {
                m_lastAnswer = m_lastAnswer.ContinueWith(previous =>
                {
                    object response;
                    try
                    {
                        response = work();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("SimpleDB error: " + e.Message);
                        response = e;
                    }
                    SimpleDBResponseEventHandler<object, ResponseEventArgs> handler = OnSimpleDBResponse;
                    if (handler != null)
                    {
                        handler(this, new ResponseEventArgs(response));
                    }
                }, TaskScheduler.Default);
            }
        }

        /// <summary>
        /// A domain nobody has written to yet reads as empty. Call with s_domainsLock held.
        /// </summary>
        private static Dictionary<string, List<Model.Attribute>> GetItems(string domainName, bool create)
        {
            Dictionary<string, List<Model.Attribute>> items;
            if (!s_domains.TryGetValue(domainName, out items))
            {
                items = new Dictionary<string, List<Model.Attribute>>();
                if (create)
                {
                    s_domains.Add(domainName, items);
                }
            }
            return items;
        }

        private class SelectStatement
        {
            private const string ItemName = "itemName()";

            private readonly List<string> m_tokens = new List<string>();
            private int m_next;

            public SelectStatement(string expression)
            {
                Tokenize(expression);
            }

            public SelectResult Run()
            {
                Expect("select");
                List<string> output = new List<string>();
                if (!Accept("*"))
                {
                    do
                    {
                        output.Add(Name());
                    }
                    while (Accept(","));
                }
                Expect("from");
                string domainName = Name();
                Func<string, List<Model.Attribute>, bool> where = (itemName, attributes) => true;
                if (Accept("where"))
                {
                    where = Or();
                }
                string orderBy = null;
                bool descending = false;
                if (Accept("order"))
                {
                    Expect("by");
                    orderBy = Name();
                    descending = Accept("desc");
                    if (!descending)
                    {
                        Accept("asc");
                    }
                }
                // With no LIMIT, every match comes back in one answer. SimpleDB returns 100 items
                // by default and at most 2500 per page, with a NextToken for the rest.
                int limit = int.MaxValue;
                if (Accept("limit"))
                {
                    limit = int.Parse(Next());
                }
                if (m_next != m_tokens.Count)
                {
                    throw new FormatException("Unexpected '" + m_tokens[m_next] + "' in select expression");
                }

                List<KeyValuePair<string, List<Model.Attribute>>> items;
                lock (s_domainsLock)
                {
                    // A domain that does not exist gives an empty result here, while SimpleDB
                    // reports NoSuchDomain.
                    items = GetItems(domainName, false)
                        .Where(item => where(item.Key, item.Value))
                        .Select(item => new KeyValuePair<string, List<Model.Attribute>>(item.Key, new List<Model.Attribute>(item.Value)))
                        .ToList();
                }
                // SimpleDB rejects a sort attribute that no WHERE predicate constrains, while this
                // stub accepts any.
                if (orderBy != null)
                {
                    // Items without the sort attribute are left out, as the sort needs a value.
                    items = items.Where(item => Values(orderBy, item.Key, item.Value).Any()).ToList();
                    Func<KeyValuePair<string, List<Model.Attribute>>, string> key = item => Values(orderBy, item.Key, item.Value).First();
                    items = (descending ? items.OrderByDescending(key, StringComparer.Ordinal) : items.OrderBy(key, StringComparer.Ordinal)).ToList();
                }

                SelectResult result = new SelectResult();
                foreach (KeyValuePair<string, List<Model.Attribute>> item in items.Take(limit))
                {
                    Item resultItem = new Item() { Name = item.Key };
                    foreach (Model.Attribute attribute in item.Value)
                    {
                        if (output.Count == 0 || output.Contains(attribute.Name))
                        {
                            resultItem.Attribute.Add(new Model.Attribute() { Name = attribute.Name, Value = attribute.Value });
                        }
                    }
                    result.Item.Add(resultItem);
                }
                Console.WriteLine("SimpleDB Select: " + result.Item.Count + " items");
                return result;
            }

            private static IEnumerable<string> Values(string name, string itemName, List<Model.Attribute> attributes)
            {
                if (name == ItemName)
                {
                    return new string[] { itemName };
                }
                return attributes.Where(a => a.Name == name).Select(a => a.Value);
            }

            private Func<string, List<Model.Attribute>, bool> Or()
            {
                Func<string, List<Model.Attribute>, bool> left = And();
                while (Accept("or"))
                {
                    Func<string, List<Model.Attribute>, bool> a = left, b = And();
                    left = (itemName, attributes) => a(itemName, attributes) || b(itemName, attributes);
                }
                return left;
            }

            private Func<string, List<Model.Attribute>, bool> And()
            {
                Func<string, List<Model.Attribute>, bool> left = Predicate();
                while (Accept("and"))
                {
                    Func<string, List<Model.Attribute>, bool> a = left, b = Predicate();
                    left = (itemName, attributes) => a(itemName, attributes) && b(itemName, attributes);
                }
                return left;
            }

            private Func<string, List<Model.Attribute>, bool> Predicate()
            {
                if (Accept("("))
                {
                    Func<string, List<Model.Attribute>, bool> inner = Or();
                    Expect(")");
                    return inner;
                }
                string name = Name();
                if (Accept("is"))
                {
                    bool not = Accept("not");
                    Expect("null");
                    return (itemName, attributes) => Values(name, itemName, attributes).Any() == not;
                }
                if (Accept("in"))
                {
                    Expect("(");
                    List<string> list = new List<string>();
                    do
                    {
                        list.Add(Literal());
                    }
                    while (Accept(","));
                    Expect(")");
                    return (itemName, attributes) => Values(name, itemName, attributes).Any(v => list.Contains(v));
                }
                string op = Next();
                string literal = Literal();
                Func<int, bool> test;
                switch (op)
                {
                    case "=": test = c => c == 0; break;
                    case "!=": test = c => c != 0; break;
                    case "<": test = c => c < 0; break;
                    case ">": test = c => c > 0; break;
                    case "<=": test = c => c <= 0; break;
                    case ">=": test = c => c >= 0; break;
                    // LIKE and BETWEEN, which SimpleDB supports, end at this throw. every() fails
                    // earlier, in Literal.
                    default: throw new FormatException("Unknown operator '" + op + "' in select expression");
                }
                return (itemName, attributes) => Values(name, itemName, attributes).Any(v => test(string.CompareOrdinal(v, literal)));
            }

            private string Next()
            {
                if (m_next == m_tokens.Count)
                {
                    throw new FormatException("Unexpected end of select expression");
                }
                return m_tokens[m_next++];
            }

            private string Name()
            {
                string token = Next();
                return token.StartsWith("`") ? token.Substring(1) : token;
            }

            private string Literal()
            {
                string token = Next();
                if (!token.StartsWith("'"))
                {
                    throw new FormatException("Expected a quoted value, not '" + token + "'");
                }
                return token.Substring(1);
            }

            private bool Accept(string keyword)
            {
                if (m_next < m_tokens.Count && string.Equals(m_tokens[m_next], keyword, StringComparison.OrdinalIgnoreCase))
                {
                    m_next++;
                    return true;
                }
                return false;
            }

            private void Expect(string keyword)
            {
                if (!Accept(keyword))
                {
                    throw new FormatException("Expected '" + keyword + "' in select expression");
                }
            }

            /// <summary>
            /// Quoted values become "'" + value, backquoted names "`" + name; itemName() is one token.
            /// </summary>
            private void Tokenize(string text)
            {
                int i = 0;
                while (i < text.Length)
                {
                    char c = text[i];
                    if (char.IsWhiteSpace(c))
                    {
                        i++;
                    }
                    else if (c == '\'' || c == '"' || c == '`')
                    {
                        StringBuilder value = new StringBuilder(c == '`' ? "`" : "'");
                        i++;
                        while (i < text.Length && (text[i] != c || (i + 1 < text.Length && text[i + 1] == c)))
                        {
                            if (text[i] == c)
                            {
                                i++;
                            }
                            value.Append(text[i++]);
                        }
                        i++;
                        m_tokens.Add(value.ToString());
                    }
                    else if (char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '-' || c == '.')
                    {
                        int start = i;
                        while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '$' || text[i] == '-' || text[i] == '.'))
                        {
                            i++;
                        }
                        string word = text.Substring(start, i - start);
                        if (string.Equals(word, "itemName", StringComparison.OrdinalIgnoreCase) && text.IndexOf("()", i) == i)
                        {
                            word = ItemName;
                            i += 2;
                        }
                        m_tokens.Add(word);
                    }
                    else if ((c == '!' || c == '<' || c == '>') && i + 1 < text.Length && text[i + 1] == '=')
                    {
                        m_tokens.Add(text.Substring(i, 2));
                        i += 2;
                    }
                    else
                    {
                        m_tokens.Add(c.ToString());
                        i++;
                    }
                }
            }
        }
    }
}
