/*
 * Logs the player into Facebook for the game, loads their name, friends and app scores, keeps
 * refreshing incoming app requests, and sends scores, invites and request deletions. Most network
 * steps are wrapped as an Action on m_webRequestQueue, and Update runs at most one of them per
 * call, and only while no HTTP response is pending, so the game loop must keep calling Update.
 * Login is a chain: once Update finds a token in WAIT_TOKEN, GetUserInfo fetches /me, its one-shot
 * RequestComplete handler enqueues GetFriends, and that handler enqueues GetHighscores, which
 * marks the manager ready and CONNECTED. DoRequest and DoPost share one HttpWebRequest and the
 * m_waitResponse flag, and FinishWebRequest parses each JSON reply and raises RequestComplete. A
 * failed step in the chain, or an exception while handling a reply, drops the state to
 * NOT_CONNECTED and raises ConnectionLost.
 */
using System;
using System.Linq;
using System.IO;
using System.Net;
using System.Text;
using System.Runtime;
using System.Collections.Generic;
using Com.Facebook;
using Com.Facebook.Widget;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// One friend from the friends list, keyed by Id in the manager's Friends dictionary; Joined is
    /// set by GetFriends, and HighScore stays 0 unless GetHighscores finds a score for this Id.
    /// </summary>
    public class FriendStruct
    {
        public FriendStruct(string name, string id)
        {
            Name = name;
            Id = id;
            HighScore = 0;
            Joined = false;
        }

        public string Name;
        public string Id;
        public long HighScore;
        public bool Joined;
    }

    public class ApprequestStruct
    {
        public string Id;
        public string ApplicationName;
        public string ApplicationId;
        public string FromName;
        public string FromId;
        public string Data; /* https://developers.facebook.com/docs/howtos/requests/ */ 
        public string Message;
        public string CreatedTime;
    }

    /// <summary>
    /// On success ResultText holds the raw response body and Result the deserialized JSON; on a
    /// non-OK status ResultText is the status name and Result is null.
    /// </summary>
    public class FBRequestCompletedEventArgs : EventArgs
    {
        public string ResultText { get; set; }
        public object Result { get; set; }
        public bool Success { get; set; }
        public FBRequestCompletedEventArgs(string resultText, object result, bool success)
        {
            ResultText = resultText;
            Result = result;
            Success = success;
        }
    }

    public class FBReceivedApprequestsEventArgs : EventArgs
    {
        public List<ApprequestStruct> Apprequests { get; set; }
        public FBReceivedApprequestsEventArgs(List<ApprequestStruct> apprequests)
        {
            Apprequests = apprequests;
        }
    }


    public class FacebookManager
    {
		public delegate void PublishPermitChangedHandler(FacebookPublishPermit permit);
		public event PublishPermitChangedHandler PublishPermitChanged;		
        
		public delegate void RequestCompleteEventHandler(object sender, FBRequestCompletedEventArgs e);
        public event RequestCompleteEventHandler RequestComplete;

        public delegate void ConnectionLostEventHandler(object sender);
        public event ConnectionLostEventHandler ConnectionLost;
        public event EventHandler ConnectionStateChange;

        public delegate void ReceivedApprequestEventHandler(object sender, FBReceivedApprequestsEventArgs e);
        public event ReceivedApprequestEventHandler ReceivedApprequests;
        public void OnReceivedApprequests(List<ApprequestStruct> apprequest)
        {
            if (ReceivedApprequests != null)
                ReceivedApprequests(this, new FBReceivedApprequestsEventArgs(apprequest));
        }

        public delegate void SentApprequestsEventHandler(object sender, string request, List<string> recipients);
        public event SentApprequestsEventHandler SentApprequests;
        /// <summary>
        /// Called by the request dialog's listener with the request id the dialog returned and the
        /// ids read from its "to[...]" entries.
        /// </summary>
        public void OnSentApprequests(string request, List<string> recipients)
        {
            if (SentApprequests != null)
                SentApprequests(this, request, recipients);
        }

        /// <summary>
        /// The state is set before the event is raised, so ConnectionLost handlers already see
        /// NOT_CONNECTED.
        /// </summary>
        void OnConnectionLost()
        {
            FBConnectionState = FBConnectionState.NOT_CONNECTED;
            if (ConnectionLost != null)
                ConnectionLost(this);
        }

        /// <summary>
        /// These injected services must be set before Connect or Update runs: m_sysIndependent
        /// answers the internet check, m_systemInfo supplies the token and auto-login flag, and
        /// m_gameTime drives the app request refresh.
        /// </summary>
        [Inject]
        public IGameTime m_gameTime { private get; set; }
        [Inject]
        public ISystemInfo m_systemInfo { get; set; }
        [Inject]
        public ISysIndependent m_sysIndependent { protected get; set; }

        public string UserName { get; set; }
        public string UserId { get { return m_userId; } }
        public long HighScore { get; set; }
        public Dictionary<string, FriendStruct> Friends { get { return m_friends; } }
        public string AccessToken { get; set; }

        public FBConnectionState FBConnectionState { get; set; }

        public List<ApprequestStruct> Apprequests { get { return m_apprequests; } }
        public string AppId { get; set; }

        /// <summary>
        /// Set to true only when the score step of the login chain finishes, and nothing here sets
        /// it back to false, so it stays true after a lost connection.
        /// </summary>
        public bool Ready { get { return m_ready; } }

        // The Graph API address: FACEBOOK_GRAPH_URL when set, else the real one.
        private string m_graphUrl { get { return Environment.GetEnvironmentVariable("FACEBOOK_GRAPH_URL") ?? "https://graph.facebook.com/"; } }

        private string m_userId;
        private Dictionary<string, FriendStruct> m_friends;
        /// <summary>
        /// Compared against m_gameTime totals in Update: the first refresh fires once the total
        /// passes 15000, which moves the mark to that time plus 15000, so a refresh at 15001 means
        /// the next one needs a total above 45001.
        /// </summary>
        private const float m_apprequestRefreshInterval = 15000.0f; // 15 seconds

        /// <summary>
        /// Holds the state seen at the end of the previous Update, so Update can detect
        /// transitions.
        /// </summary>
        private FBConnectionState m_previousConnectionState;

        public List<ApprequestStruct> m_apprequests;
        private float m_nextApprequestRefreshTime;

        /// <summary>
        /// True from the moment a GET or POST is sent until FinishWebRequest is done with its
        /// reply; while it is set, DoRequest and DoPost return without sending and Update leaves
        /// the queue alone.
        /// </summary>
        private bool m_waitResponse;
        private HttpWebRequest m_webRequest;
        private float rm_requestTime;
        /// <summary>
        /// Actions run one at a time from Update, so a step enqueued from inside a response handler
        /// waits until that response is finished.
        /// </summary>
        private Queue<Action> m_webRequestQueue;
        private bool m_ready;

        public FacebookManager()
        {		
            m_friends = new Dictionary<string, FriendStruct>();
            m_apprequests = new List<ApprequestStruct>();
            m_webRequestQueue = new Queue<Action>();
            m_nextApprequestRefreshTime = 0;

            /* Cleanup */
            AccessToken = null;
            // AppId is used to build the app scores URL and to keep only this app's requests in
            // GetApprequests.
            AppId = "YOUR_FACEBOOK_APP_ID";
            m_ready = false;
        }

        /// <summary>
        /// Splits a query such as "a=1&amp;b=x%20y" into {a: "1", b: "x y"}; every part must
        /// contain '=', and a key that appears twice throws from Dictionary.Add.
        /// </summary>
        public Dictionary<string, string> ParseURLParams(string query)
        { 
            Dictionary<string, string> map = new Dictionary<string, string>(); 
            string[] paras = query.Split(new[]{'&'}); 
 
            foreach (var para in paras) 
            { 
                string[] parts = para.Split(new[]{'='});
                map.Add(System.Uri.UnescapeDataString(parts[0]), System.Uri.UnescapeDataString(parts[1]));
            }
            return map; 
        }
	

        /// <summary>
        /// Does nothing when offline or when a connection is already under way; otherwise it opens
        /// a read session on the game Activity, and Update later takes the token from
        /// m_systemInfo.XnaGame.FacebookToken.
        /// </summary>
        public void Connect()
        {
            if (!m_sysIndependent.IsInternetConnected())
            {
                return;
            }

            if (FBConnectionState == FBConnectionState.NOT_CONNECTED)
            {
                FBConnectionState = FBConnectionState.WAIT_TOKEN;

                /* Initialize Session */ 
                Com.Facebook.Session session = new Com.Facebook.Session(Microsoft.Xna.Framework.Game.Activity);
                Com.Facebook.Session.ActiveSession = session;
                session.OpenForRead(new Com.Facebook.Session.OpenRequest(Microsoft.Xna.Framework.Game.Activity));
            }
        }

        public void OnRequestComplete(FBRequestCompletedEventArgs e)
        {
            if (RequestComplete != null)
                RequestComplete(this, e);
        }

        /// <summary>
        /// Sends nothing while another response is pending, so a handler already attached to
        /// RequestComplete would wait for the earlier reply instead.
        /// </summary>
        public void DoRequest(string requestString)
        {
            if (m_waitResponse)
                return;
            m_webRequest = (HttpWebRequest)HttpWebRequest.Create(requestString);
            m_webRequest.Method = "GET";
            m_waitResponse = true;
            // The reply arrives asynchronously in FinishWebRequest, which clears m_waitResponse
            // again.
            m_webRequest.BeginGetResponse(FinishWebRequest, null);
        }

        /// <summary>
        /// Handles the replies to both DoRequest and DoPost, since both store their request in
        /// m_webRequest.
        /// </summary>
        void FinishWebRequest(IAsyncResult result)
        {
            /* send internet connection state */
            if (result == null)
            {
                FBConnectionState = FBConnectionState.NOT_CONNECTED;
                return;
            }
            try
            {
                // EndGetResponse, the JSON parse and the RequestComplete handlers all run inside
                // this try, so a bad cast or a missing key in a handler also ends up in the catch
                // as a lost connection.
                using (HttpWebResponse response = (HttpWebResponse)m_webRequest.EndGetResponse(result))
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        Stream stream = response.GetResponseStream();
                        using (StreamReader streamReader = new StreamReader(stream))
                        {
                            string data = streamReader.ReadToEnd();
                            var serializedObject = SimpleJson.SimpleJson.DeserializeObject(data);
                            OnRequestComplete(new FBRequestCompletedEventArgs(data, serializedObject, true));
                        }
                    }
                    else
                    {
                        OnRequestComplete(new FBRequestCompletedEventArgs(response.StatusCode.ToString(), null, false));
                    }
                    // This is cleared only after the handlers have run, so a step they enqueue
                    // cannot start before this reply is fully handled.
                    m_waitResponse = false;
                }
            }
            catch (Exception)
            {
                // Removes every RequestComplete handler, including the one-shot handler of the
                // waiting chain step, so that step never runs after the failure.
                RequestComplete = null;
                FBConnectionState = FBConnectionState.NOT_CONNECTED;
                OnConnectionLost();
                m_waitResponse = false;
            }
        }

        /// <summary>
        /// Writes the body synchronously, then waits for the reply like DoRequest; the form body is
        /// built from the dictionary without escaping, e.g. {score: "120"} becomes "score=120".
        /// </summary>
        public void DoPost(string requestString, Dictionary<string, string> postData)
        {
            if (m_waitResponse)
                return;
            m_webRequest = (HttpWebRequest)HttpWebRequest.Create(requestString);
            m_webRequest.Method = "POST";
            ASCIIEncoding encoding = new ASCIIEncoding();
            string data = "";

            string sep = "";
            foreach (var aData in postData)
            {
                data += sep + aData.Key + "=" + aData.Value;
                sep = "&"; 
            }
            byte[] dataBytes = encoding.GetBytes(data);
            m_webRequest.ContentType = "application/x-www-form-urlencoded";
            m_webRequest.ContentLength = dataBytes.Length;
            // The whole body is written before BeginGetResponse, matching the ContentLength set
            // just above.
            using (Stream postStream = m_webRequest.GetRequestStream())
            {
                postStream.Write(dataBytes, 0, dataBytes.Length);
                postStream.Close();
            }
            m_waitResponse = true;
            m_webRequest.BeginGetResponse(FinishWebRequest, null);
        }

        /// <summary>
        /// A score is only queued when it beats the stored HighScore and publishing is GRANTED;
        /// lower or equal scores are ignored.
        /// </summary>
        public void SetScore(int score, FacebookPublishPermit permit)
        {
            if (score > HighScore)
            {
                if (permit == FacebookPublishPermit.GRANTED)
                {
                    SetScoreRequest(score);
                }
            }
        } 

        private void SetScoreRequest(int score)
        {
            // HighScore is updated when this step runs, not when it is queued, so two calls made
            // before Update reaches the queue both pass the check in SetScore.
            m_webRequestQueue.Enqueue(() => {
                HighScore = score;
                string requestString = m_graphUrl + m_userId + "/scores?access_token=" + AccessToken;

                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("score", score.ToString());
                // No RequestComplete handler is attached here, so the reply only reaches handlers
                // that are already subscribed.
                DoPost(requestString, postData);
            });
        }



        public void RequestUserInfo()
        {
            string requestString = m_graphUrl + "me?access_token=" + AccessToken;
            DoRequest(requestString);
        }

        public void RequestFriends()
        {
            string requestString = m_graphUrl + "me/friends?access_token=" + AccessToken + "&fields=name,installed";
            DoRequest(requestString);
        }

        /// <summary>
        /// First step of the login chain; it needs AccessToken to be set already.
        /// </summary>
        void GetUserInfo()
        {
            m_webRequestQueue.Enqueue(() => {
                FBConnectionState = FBConnectionState.WAIT_FB_USER_INFO;
                RequestComplete += (object o, FBRequestCompletedEventArgs e ) => {
                    // Each chain handler clears RequestComplete first, so it runs exactly once and
                    // the next step starts with no handlers left over.
                    RequestComplete = null;
                    if (!e.Success)
                    {
                        OnConnectionLost();
                        return;
                    }

                    // SimpleJson returns objects as string-keyed dictionaries; "name" and "id"
                    // must be present, or the cast or lookup throws into FinishWebRequest's catch.
                    var o2 = (IDictionary<string, object>)e.Result;
                    UserName = (string)o2["name"];
                    m_userId = (string)o2["id"];
                    // UserId has to be known before GetHighscores can match the player's own score
                    // entry.
                    GetFriends();
                };
                RequestUserInfo();
            });
        }

        /// <summary>
        /// Second step of the login chain; it rebuilds the friend dictionary from the "data" array
        /// of the friends reply.
        /// </summary>
        void GetFriends()
        {
            m_webRequestQueue.Enqueue(() => {
                FBConnectionState = FBConnectionState.WAIT_FB_FRIENDS_INFO;
                RequestComplete += (object o, FBRequestCompletedEventArgs e) => {
                    RequestComplete = null;
                    if (!e.Success)
                    {
                        OnConnectionLost();
                        return;
                    }
                    // Clearing first lets a later run replace the list; a friend id that appears
                    // twice in one reply still throws from m_friends.Add.
                    m_friends.Clear();

                    var o2 = (IDictionary<string, object>)e.Result;
                    var o3 = (IList<object>)o2["data"];
                    {
                        foreach (var o4 in o3)
                        {
                            var o5 = (IDictionary<string, object>)o4;
                            FriendStruct newFriend = new FriendStruct((string)o5["name"], (string)o5["id"]);
                            object installed;                            
                            // Only the presence of the "installed" field is checked, so any value
                            // marks the friend as Joined.
                            if (o5.TryGetValue("installed", out installed))
                            {
                                newFriend.Joined = true;
                            }

                            m_friends.Add((string)o5["id"], newFriend);
                        }
                        GetHighscores();
                    }
                };
                RequestFriends();
            });
        }

        /// <summary>
        /// Final step of the login chain; it reads the app-wide scores list and fills the friends'
        /// and the player's high scores.
        /// </summary>
        public void GetHighscores()
        {
            m_webRequestQueue.Enqueue(() => {
                FBConnectionState = FBConnectionState.WAIT_FB_SCORES;
                RequestComplete += (object o, FBRequestCompletedEventArgs e) => {
                    RequestComplete = null;
                    if (!e.Success)
                    {
                        OnConnectionLost();
                        return;
                    }
                    var o2 = (IDictionary<string, object>)e.Result;
                    var o3 = (IList<object>)o2["data"];
                    {
                        foreach (var o4 in o3)
                        {
                            var o5 = (IDictionary<string, object>)o4;
                            var o6 = (IDictionary<string, object>)o5["user"];
                            long score = (long)o5["score"];

                            string userId = (string)o6["id"];

                            // Entries for neither a friend nor the player are skipped; friend ids
                            // are checked before the player's own id.
                            if (m_friends.ContainsKey(userId))
                            {
                                m_friends[userId].HighScore = score;
                            }
			    else if (m_userId == userId)
				{
				    HighScore = score;
				}

                        }
                    }
                    // Ready and CONNECTED are set only after the scores have been loaded, so
                    // GetLeaderboard does not report partial data.
                    m_ready = true;
                    FBConnectionState = FBConnectionState.CONNECTED;
                };
                string requestString = m_graphUrl + AppId + "/scores?access_token=" + AccessToken;
                DoRequest(requestString);
            });
        }

        public void RequestApprequests()
        {
            string requestString = m_graphUrl + "me/apprequests?access_token=" + AccessToken;
            DoRequest(requestString);
        }

        /// <summary>
        /// Replaces the stored app requests with those in the reply that belong to AppId; Update
        /// enqueues this regularly while connected.
        /// </summary>
        public void GetApprequests()
        {
            m_webRequestQueue.Enqueue(() => { 
                RequestComplete += (object o, FBRequestCompletedEventArgs e) => {
                    RequestComplete = null;
                    if (!e.Success)
                    {
                        OnConnectionLost();
                        return;
                    }
                    m_apprequests.Clear();
                    var o2 = (IDictionary<string, object>)e.Result;
                    var o3 = (IList<object>)o2["data"];
                    foreach (var o4 in o3)
                    {
                        var o5 = (IDictionary<string, object>)o4;
                        var o6 = (IDictionary<string, object>)o5["application"];
                        string appId = (string)o6["id"];
                        // Requests from other apps are neither stored nor deleted.
                        if (appId == AppId)
                        {
                            ApprequestStruct newApprequest = new ApprequestStruct();
                            newApprequest.ApplicationId = appId;
                            newApprequest.ApplicationName = (string)o6["name"];
                            newApprequest.Id = (string)o5["id"];
                            newApprequest.Message = (string)o5["message"];
                            if (o5.ContainsKey("data"))
                            {
                                newApprequest.Data = (string)o5["data"];
                            }
                            else
                            {
                                newApprequest.Data = "";
                            }
                            newApprequest.CreatedTime = (string)o5["created_time"];

                            var o7 = (IDictionary<string, object>)o5["from"];
                            newApprequest.FromId = (string)o7["id"];
                            newApprequest.FromName = (string)o7["name"];

                            // Because the list was cleared above, this only catches repeats within
                            // one reply: with two requests from the same sender name, the first is
                            // kept and the second is queued for deletion.
                            var existingApprequest = m_apprequests.FirstOrDefault(ar => ar.FromName == newApprequest.FromName);                      
                            if (existingApprequest != null)
                            {
                                DeleteApprequest(newApprequest.Id);
                            }
                            else
                            {
                                m_apprequests.Add(newApprequest);
                            }
                        }
                    }
                };
                RequestApprequests();
            });
        }

        private class DeleteApprequestCallback : Java.Lang.Object, Request.ICallback
        {
            public void OnCompleted(Response response)
            {
                FacebookRequestError error = response.Error;
            }
        }
   
        /// <summary>
        /// Runs through the queue but sends the DELETE through the SDK with the active session,
        /// outside m_waitResponse, so it does not hold up later queued steps.
        /// </summary>
        public void DeleteApprequest(string apprequestAndUserId)
        {
            m_webRequestQueue.Enqueue(() => {
                Request deleteRequest = new Request(Com.Facebook.Session.ActiveSession, apprequestAndUserId, new Android.OS.Bundle(), HttpMethod.Delete, new DeleteApprequestCallback());
                Request.ExecuteBatchAsync(deleteRequest);
            });
        }

        /// <summary>
        /// Once per game tick: runs at most one queued step, reports connection state transitions,
        /// handles auto-login and token pickup, and schedules app request refreshes.
        /// </summary>
        public void Update()
        {
            // Steps wait while a response is pending, which keeps the single m_webRequest from
            // being replaced mid-request.
            if (m_webRequestQueue.Count > 0 && !m_waitResponse)
            {
                var action = m_webRequestQueue.Dequeue();
                action();
            }

            // Only transitions into NOT_CONNECTED or CONNECTED raise the event, so WAIT_* states
            // pass silently, and a state that changes and changes back between two calls raises
            // nothing.
            if (m_previousConnectionState !=  FBConnectionState)
            {
	            if (FBConnectionState == FBConnectionState.NOT_CONNECTED || FBConnectionState == FBConnectionState.CONNECTED)
	            {
	                if (ConnectionStateChange != null) 
	                    ConnectionStateChange(this, null);
	            }
            }
            m_previousConnectionState = FBConnectionState;

            // The auto-login flag is cleared here, so it moves the state to WAIT_TOKEN only once.
            if (FBConnectionState == FBConnectionState.NOT_CONNECTED && m_systemInfo.XnaGame != null && m_systemInfo.XnaGame.FacebookAutoLogin)
            {
                FBConnectionState = FBConnectionState.WAIT_TOKEN;
                m_systemInfo.XnaGame.FacebookAutoLogin = false;
            }

            if (FBConnectionState != FBConnectionState.NOT_CONNECTED)
            {
                if (FBConnectionState == FBConnectionState.WAIT_TOKEN)
                {
				
                    // While in WAIT_TOKEN with a token, each Update enqueues GetUserInfo; once
                    // that queued step runs it moves the state to WAIT_FB_USER_INFO and this
                    // stops.
                    if (!String.IsNullOrEmpty(m_systemInfo.XnaGame.FacebookToken))
                    {
                        AccessToken = m_systemInfo.XnaGame.FacebookToken;
                        GetUserInfo();
                    }
                }
            }

            // Apprequests are refreshed only while CONNECTED; the schedule is worked through at
            // the interval constant.
            if (FBConnectionState == FBConnectionState.CONNECTED && m_gameTime.GetTotalGameTime() > m_nextApprequestRefreshTime + m_apprequestRefreshInterval)
            {
                m_nextApprequestRefreshTime = m_gameTime.GetTotalGameTime() + m_apprequestRefreshInterval;
                GetApprequests();
            }
        }

        /// <summary>
        /// Returns an empty dictionary unless CONNECTED; otherwise it holds the player and every
        /// friend with Joined set, keyed by name and added highest score first.
        /// </summary>
        public Dictionary<string, long> GetLeaderboard()
        {
            Dictionary<string, long> leaderboard = new Dictionary<string, long>();
            if (FBConnectionState == FBConnectionState.CONNECTED)
            {
                List<KeyValuePair<string, long>> highscores = new List<KeyValuePair<string, long>>();
                highscores.Add(new KeyValuePair<string, long>(UserName, HighScore));
                foreach (var friend in m_friends)
                {
                    if (friend.Value.Joined)
                    {
                        highscores.Add(new KeyValuePair<string, long>(friend.Value.Name, friend.Value.HighScore));
                    }
                }

                // OrderByDescending is stable, so on equal scores the player, who was added first,
                // stays ahead of friends.
                highscores = highscores.OrderByDescending(friend => friend.Value).ToList();

                foreach (var highscoreData in highscores)
                {
                    // Names are keys, so for a repeated name only the first and highest score is
                    // kept: player "A" 50 and friends "B" 80 and "A" 30 give B 80, A 50.
                    if (!leaderboard.ContainsKey(highscoreData.Key))
                    {
                        leaderboard.Add(highscoreData.Key, highscoreData.Value);
                    }
                }
            }
            return leaderboard;
        }

        /// <summary>
        /// Linear search over the friends; returns the id of the first friend with exactly this
        /// name, or null if there is none.
        /// </summary>
        public string GetFriendIdByName(string friendName)
        {
            foreach (var friend in m_friends)
            {
                if (friend.Value.Name == friendName)
                {
                    return friend.Value.Id;
                }
            }
            return null;
        }

        /// <summary>
        /// Receives the result of the request dialog and passes the sent request id and recipients
        /// back through OnSentApprequests.
        /// </summary>
        private class OnWebDialogCompleteListener : Java.Lang.Object, WebDialog.IOnCompleteListener
        {
            public FacebookManager FBManager { get; set; }

            public OnWebDialogCompleteListener(FacebookManager fbManager)
            {
                FBManager = fbManager;
            }

            public void OnComplete(Android.OS.Bundle values, FacebookException error)
            {
                if (error != null)
                {
                    // Errors other than cancellation end here; a cancellation still goes on to the
                    // values check below.
                    if (!(error is FacebookOperationCanceledException))
                    {
                        return;
                    }
                }
                if (values != null)
                {
                    if (!values.ContainsKey("request"))
                    {
                        return;
                    }
                    // Populate Params
                    var recipients = new List<string>();
                    int count = values.Size();
                    var keys = values.KeySet();
                    foreach (var key in keys)
                    {
                        // Recipients come back as separate keys such as "to[0]" and "to[1]", so
                        // every key with that prefix is collected.
                        if (key.StartsWith("to["))
                        {
                            recipients.Add(values.GetString(key));
                        }
                    }

                    FBManager.OnSentApprequests(values.GetString("request"), recipients);
                }
                return;

            }
        }


        /// <summary>
        /// Passes no user ids or suggestions, so the dialog leaves the choice of recipients to the
        /// player.
        /// </summary>
        public void SendUserInvite(string gameName, string data)
        {
            SendApprequest(null, null, data, "Play this awesome game " + gameName + " with me!", "Invite Friends");
        }

        /// <summary>
        /// Queued like the network steps, so the dialog opens only on an Update with no response
        /// pending; it needs an active session.
        /// </summary>
        public void SendApprequest(List<string> userIds, List<string> suggestedUserIds, string data, string messageText, string dialogHeader)
        {
            m_webRequestQueue.Enqueue(() =>
            {
                Android.OS.Bundle parameters = new Android.OS.Bundle();
                parameters.PutString("frictionless", "1");
                if (data != null)
                {
                    parameters.PutString("data", data);
                }

                if ((userIds != null) && userIds.Count > 0)
                {
                    int count = 0;
                    string to = "";
                    foreach (string sendToId in userIds)
                    {
                        // Ids are joined with ", ", so ["1", "2"] becomes "1, 2"; the suggestions
                        // below are built the same way.
                        if (count++ == 0) to += sendToId;
                        else to += ", " + sendToId;
                    }
                    parameters.PutString("to", to);
                }

                if ((suggestedUserIds != null) && suggestedUserIds.Count > 0)
                {
                    int count = 0;
                    string suggestions = "";
                    foreach (string sendId in suggestedUserIds)
                    {
                        if (count++ == 0) suggestions += sendId;
                        else suggestions += ", " + sendId;
                    }
                    parameters.PutString("suggestions", suggestions);
                }

                parameters.PutString("message", messageText);

                WebDialog recipientDialog = (new WebDialog.Builder(Microsoft.Xna.Framework.Game.Activity, Com.Facebook.Session.ActiveSession, "apprequests", parameters)).Build();

                // The listener keeps this manager so that the dialog's result is raised as
                // SentApprequests.
                recipientDialog.OnCompleteListener = new OnWebDialogCompleteListener(this);

                Android.Views.Window window = recipientDialog.Window;
                window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);

                recipientDialog.Show();
            });
        }
    }
}	
