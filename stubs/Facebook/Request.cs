// Stand-in for the Facebook Android SDK's Com.Facebook.Request, Response, FacebookRequestError and
// HttpMethod: a request is sent on a worker thread to the Graph stand-in at FACEBOOK_GRAPH_URL (else the
// real Graph address) and its callback gets the response.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Com.Facebook
{
    public enum HttpMethod
    {
        Get,
        Post,
        Delete,
    }

    public class FacebookRequestError : Java.Lang.Object
    {
        public FacebookRequestError(int requestStatusCode, string errorMessage)
        {
            RequestStatusCode = requestStatusCode;
            ErrorMessage = errorMessage;
        }

        public int RequestStatusCode { get; private set; }

        public string ErrorMessage { get; private set; }
    }

    public class Response : Java.Lang.Object
    {
        public Response(FacebookRequestError error)
        {
            Error = error;
        }

        /// <summary>Null when the request succeeded.</summary>
        public FacebookRequestError Error { get; private set; }
    }

    public class Request : Java.Lang.Object
    {
        private static readonly HttpClient s_client = new HttpClient();

        private readonly Session m_session;
        private readonly string m_graphPath;
        private readonly Bundle m_parameters;
        private readonly HttpMethod m_httpMethod;
        private readonly ICallback m_callback;

        public Request(Session session, string graphPath, Bundle parameters, HttpMethod httpMethod, ICallback callback)
        {
            m_session = session;
            m_graphPath = graphPath;
            m_parameters = parameters;
            m_httpMethod = httpMethod;
            m_callback = callback;
        }

        public static void ExecuteBatchAsync(params Request[] requests)
        {
            // The requests run in order on one thread-pool task, and each callback is called on
            // that worker thread.
            Task.Run(() =>
            {
                foreach (Request request in requests)
                {
                    request.Execute();
                }
            });
        }

        private void Execute()
        {
            string graphUrl = Environment.GetEnvironmentVariable("FACEBOOK_GRAPH_URL") ?? "https://graph.facebook.com/";
            string query = "access_token=" + Uri.EscapeDataString(m_session != null && m_session.AccessToken != null ? m_session.AccessToken : "");
            if (m_parameters != null)
            {
                foreach (string key in m_parameters.KeySet())
                {
                    query += "&" + Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(m_parameters.GetString(key) ?? "");
                }
            }
            HttpRequestMessage message;
            if (m_httpMethod == HttpMethod.Post)
            {
                message = new HttpRequestMessage(System.Net.Http.HttpMethod.Post, graphUrl + m_graphPath);
                message.Content = new StringContent(query, System.Text.Encoding.ASCII, "application/x-www-form-urlencoded");
            }
            else
            {
                message = new HttpRequestMessage(m_httpMethod == HttpMethod.Delete ? System.Net.Http.HttpMethod.Delete : System.Net.Http.HttpMethod.Get, graphUrl + m_graphPath + "?" + query);
            }

            FacebookRequestError error = null;
            try
            {
                using (HttpResponseMessage answer = s_client.Send(message))
                {
                    string body = answer.Content.ReadAsStringAsync().Result;
                    Log.Info("Facebook", "Request " + m_httpMethod + " " + m_graphPath + " -> " + (int)answer.StatusCode + " " + body);
                    if (!answer.IsSuccessStatusCode)
                    {
                        // The raw body becomes the message as it is; any Graph error JSON in it is
                        // not read into separate fields.
                        error = new FacebookRequestError((int)answer.StatusCode, body);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Info("Facebook", "Request " + m_httpMethod + " " + m_graphPath + " failed: " + e.Message);
                // -1 marks a request that got no HTTP status at all, such as a connection failure.
                error = new FacebookRequestError(-1, e.Message);
            }
            if (m_callback != null)
            {
                m_callback.OnCompleted(new Response(error));
            }
        }

        public interface ICallback : IJavaObject
        {
            void OnCompleted(Response response);
        }
    }
}
