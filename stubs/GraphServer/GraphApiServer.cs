// Stand-in for the Facebook Graph API: a small HTTP server on 127.0.0.1 over a small social graph read
// from a JSON file (see graph.json). It answers the calls FacebookManager makes (me, me/friends, the
// app's scores, me/apprequests, posting a user's score, deleting a request); the calls change the graph
// in memory, the file stays as it is.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GraphServer
{
    /// <summary>
    /// The graph file holds "me" (the id of the signed-in user), "app" {id, name}, "users" [{id, name,
    /// installed, score, friends [ids]}] and "apprequests" [{id, to, from, message, data, created_time}].
    /// </summary>
    public class GraphApiServer
    {
        private readonly JsonObject m_graph;
        private HttpListener m_listener;
        private Thread m_thread;

        public GraphApiServer(string graphFile)
        {
            m_graph = JsonNode.Parse(File.ReadAllText(graphFile)).AsObject();
        }

        /// <summary>
        /// Starts serving on the port (0 = any free one) and returns the base URL, ending in '/'.
        /// </summary>
        public string Start(int port)
        {
            // Port 0 is turned into a real port by briefly binding a TcpListener to loopback and
            // reusing the port it was given.
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            string baseUrl = "http://127.0.0.1:" + port + "/";
            m_listener = new HttpListener();
            m_listener.Prefixes.Add(baseUrl);
            m_listener.Start();
            m_thread = new Thread(Serve) { IsBackground = true, Name = "GraphServer" };
            m_thread.Start();
            return baseUrl;
        }

        public void Stop()
        {
            m_listener.Close();
            m_thread.Join();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    // Close makes GetContext throw, which ends this loop so that Stop's Join
                    // returns.
                    return; // stopped
                }
                int status = 200;
                JsonNode answer;
                try
                {
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    lock (m_graph)
                    {
                        answer = Answer(context.Request.HttpMethod, context.Request.Url, body, out status);
                    }
                }
                catch (Exception e)
                {
                    status = 500;
                    answer = Error(e.Message, "GraphMethodException", 1);
                }
                Console.WriteLine("Graph: " + context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + status);
                byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=UTF-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private JsonNode Answer(string method, Uri url, string body, out int status)
        {
            Dictionary<string, string> query = ParseForm(url.Query.TrimStart('?'));
            if (method == "POST")
            {
                foreach (KeyValuePair<string, string> pair in ParseForm(body))
                {
                    query[pair.Key] = pair.Value;
                }
            }
            // Any non-empty token is accepted, unlike the real Graph API, which validates it. A
            // missing or empty token gets 400 OAuthException code 2500.
            status = 400;
            if (!query.ContainsKey("access_token") || query["access_token"] == "")
            {
                return Error("An active access token must be used to query information about the current user.", "OAuthException", 2500);
            }
            string me = (string)m_graph["me"];
            // Each path segment is unescaped, and "me" becomes the signed-in user's id, so
            // /me/friends and /<that id>/friends take the same branch.
            string[] path = url.AbsolutePath.Trim('/').Split('/').Select(p => p == "me" ? me : Uri.UnescapeDataString(p)).ToArray();
            JsonObject app = m_graph["app"].AsObject();
            status = 200;

            if (method == "GET" && path.Length == 1 && User(path[0]) != null)
            {
                JsonObject user = User(path[0]);
                return new JsonObject { ["id"] = (string)user["id"], ["name"] = (string)user["name"] };
            }
            if (method == "GET" && path.Length == 2 && path[1] == "friends" && User(path[0]) != null)
            {
                string[] fields = query.ContainsKey("fields") ? query["fields"].Split(',') : new string[] { "name" };
                JsonArray data = new JsonArray();
                foreach (JsonObject friend in Friends(path[0]))
                {
                    JsonObject entry = new JsonObject();
                    if (fields.Contains("name"))
                    {
                        entry["name"] = (string)friend["name"];
                    }
                    // As the Graph API does, "installed" is there only for friends who use the app.
                    if (fields.Contains("installed") && Installed(friend))
                    {
                        entry["installed"] = true;
                    }
                    entry["id"] = (string)friend["id"];
                    data.Add(entry);
                }
                return new JsonObject { ["data"] = data };
            }
            if (method == "GET" && path.Length == 2 && path[0] == (string)app["id"] && path[1] == "scores")
            {
                // The scores of the user and the user's friends in this app, highest first.
                JsonArray data = new JsonArray();
                foreach (JsonObject user in new JsonObject[] { User(me) }.Concat(Friends(me))
                    .Where(u => u["score"] != null).OrderByDescending(u => (long)u["score"]))
                {
                    data.Add(new JsonObject
                    {
                        ["user"] = new JsonObject { ["name"] = (string)user["name"], ["id"] = (string)user["id"] },
                        ["score"] = (long)user["score"],
                        ["application"] = new JsonObject { ["name"] = (string)app["name"], ["id"] = (string)app["id"] }
                    });
                }
                return new JsonObject { ["data"] = data };
            }
            if (method == "POST" && path.Length == 2 && path[1] == "scores" && User(path[0]) != null && query.ContainsKey("score"))
            {
                // A score that is not a number makes long.Parse throw, and Serve's catch turns
                // that into a 500 GraphMethodException.
                User(path[0])["score"] = long.Parse(query["score"]);
                return new JsonObject { ["success"] = true };
            }
            if (method == "GET" && path.Length == 2 && path[1] == "apprequests" && User(path[0]) != null)
            {
                JsonArray data = new JsonArray();
                foreach (JsonObject request in m_graph["apprequests"].AsArray().Select(r => r.AsObject()).Where(r => (string)r["to"] == path[0]))
                {
                    JsonObject to = User((string)request["to"]);
                    JsonObject from = User((string)request["from"]);
                    JsonObject entry = new JsonObject
                    {
                        ["id"] = (string)request["id"],
                        ["application"] = new JsonObject { ["name"] = (string)app["name"], ["id"] = (string)app["id"] },
                        ["to"] = new JsonObject { ["name"] = (string)to["name"], ["id"] = (string)to["id"] },
                        ["from"] = new JsonObject { ["name"] = (string)from["name"], ["id"] = (string)from["id"] },
                        ["message"] = (string)request["message"],
                        ["created_time"] = (string)request["created_time"]
                    };
                    if (request["data"] != null)
                    {
                        entry["data"] = (string)request["data"];
                    }
                    data.Add(entry);
                }
                return new JsonObject { ["data"] = data };
            }
            // Any single-segment DELETE is taken as a request id. Only requests in the loaded list
            // can be deleted, and an unknown id falls through to 404.
            if (method == "DELETE" && path.Length == 1)
            {
                JsonArray requests = m_graph["apprequests"].AsArray();
                JsonNode request = requests.FirstOrDefault(r => (string)r["id"] == path[0]);
                if (request != null)
                {
                    requests.Remove(request);
                    return new JsonObject { ["success"] = true };
                }
            }
            status = 404;
            return Error("Unsupported " + method + " request.", "GraphMethodException", 100);
        }

        private JsonObject User(string id)
        {
            JsonNode user = m_graph["users"].AsArray().FirstOrDefault(u => (string)u["id"] == id);
            return user == null ? null : user.AsObject();
        }

        private IEnumerable<JsonObject> Friends(string id)
        {
            JsonNode friends = User(id)["friends"];
            if (friends == null)
            {
                return new JsonObject[0];
            }
            return friends.AsArray().Select(f => User((string)f)).Where(f => f != null).ToList();
        }

        private static bool Installed(JsonObject user)
        {
            return user["installed"] != null && (bool)user["installed"];
        }

        private static JsonObject Error(string message, string type, int code)
        {
            return new JsonObject { ["error"] = new JsonObject { ["message"] = message, ["type"] = type, ["code"] = code } };
        }

        private static Dictionary<string, string> ParseForm(string text)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                string key = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? "" : pair.Substring(equals + 1);
                // '+' becomes a space before percent-decoding, and a repeated key keeps its last
                // value; for example "a=1&b=x+y&a=2" gives a=2 and b="x y".
                form[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
            return form;
        }
    }
}
