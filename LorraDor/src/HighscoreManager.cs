/*
 * Keeps the player's best Arcade and Casual scores and the global and friends leaderboards in a
 * SimpleDB domain, reading them with select queries and writing with PutAttributes. Initialize
 * must run before any request: it creates the client and routes every client response to the
 * oldest handler queued by Send. It also reloads the player's score on each state change of
 * m_facebookManager while that manager is Ready. The first select response for the player fills
 * m_playerHighscore, lets NewScoreArcade and NewScoreCasual store scores, and requests both
 * friends lists. Leaderboard handlers clear and refill their list under its lock, then raise the
 * matching event.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Amazon;
using Amazon.SimpleDB;
using Amazon.SimpleDB.Model;
using Amazon.SimpleDB.Util;
using SyveRa;

namespace LorraDor
{
    public class HighscoreManager
    {
        /// <summary>
        /// One item of the domain: fbId is the item name, and a score whose attribute is absent
        /// stays 0.
        /// </summary>
        public struct HighscoreStruct
        {
            public string 	fbId;
            public string	fbName;
            public int 	    ScoreCasual;
            public int      ScoreArcade;
        }

        [Inject]
        public FacebookManager m_facebookManager { private get; set; }
        
        /// <summary>
        /// The player's own row; its scores are the values that NewScoreArcade and NewScoreCasual
        /// must beat before anything is stored.
        /// </summary>
        private HighscoreStruct m_playerHighscore;
        private List<HighscoreStruct> m_globalHighscoreArcade;
        private List<HighscoreStruct> m_globalHighscoreCasual;
        private List<HighscoreStruct> m_friendsHighscoreArcade;
        private List<HighscoreStruct> m_friendsHighscoreCasual;

        public event Action GlobalHighscoreArcadeReceived;
        public event Action GlobalHighscoreCasualReceived;
        public event Action FriendsHighscoreArcadeReceived;
        public event Action FriendsHighscoreCasualReceived;
        public event Action HighscorePlayerReceived;

        private AmazonSimpleDB 	m_sdb;
        private String 	m_domainName;

        /// <summary>
        /// Set by the first select response for the player and never reset. Until then new scores
        /// are dropped, so a higher stored score cannot be overwritten by one that was only
        /// compared against the initial 0.
        /// </summary>
        private bool 	m_playerScoreRead;

        /// <summary>
        /// Scratch buffer reused by every RequestFriendsHighscore call; its text is copied into the
        /// select expression before the request is sent.
        /// </summary>
        private StringBuilder m_friendIds;

        // The handlers of the requests sent, in the order sent: each answer goes to the oldest one.
        private Queue<SimpleDBResponseEventHandler<object, ResponseEventArgs>> m_responseHandlers;

        public HighscoreManager()
        {
            m_globalHighscoreArcade     = new List<HighscoreStruct>();
            m_globalHighscoreCasual     = new List<HighscoreStruct>();

            m_friendsHighscoreArcade    = new List<HighscoreStruct>();
            m_friendsHighscoreCasual    = new List<HighscoreStruct>();

            m_playerHighscore           = new HighscoreStruct();
            
            m_friendIds = new StringBuilder(4096);
            m_responseHandlers = new Queue<SimpleDBResponseEventHandler<object, ResponseEventArgs>>();
            
            m_playerScoreRead = false;
        }

        public void Initialize()
        {
            m_sdb = AWSClientFactory.CreateAmazonSimpleDBClient("YOUR_AWS_ACCESS_KEY_ID", "YOUR_AWS_SECRET_ACCESS_KEY");
            // Every select and PutAttributes call targets this domain, where each item is one
            // player named by its user id.
            m_domainName = "TeslaPunkScores";
            // The client raises one event for all responses, and the event names no request, so
            // matching answers to handlers relies on answers coming back in send order. The
            // handler runs after the lock is released, so the queue is not held while the handler
            // parses or sends follow-up requests.
            m_sdb.OnSimpleDBResponse += (sender, args) =>
            {
                SimpleDBResponseEventHandler<object, ResponseEventArgs> handler;
                lock (m_responseHandlers)
                {
                    handler = m_responseHandlers.Dequeue();
                }
                handler(sender, args);
            };

            m_facebookManager.ConnectionStateChange += delegate(object sender, EventArgs e)
                                                  {
                                                      // This can fire on every connection change, so the
                                                      // player's score may be reloaded several times; only
                                                      // the first successful load triggers the friends
                                                      // requests.
                                                      if (m_facebookManager.Ready)
                                                      {
                                                          LoadPlayerScore();
                                                      }
                                                  };
        }

        /// <summary>
        /// The client answers each request once, in the order sent, so the handler waits its turn.
        /// </summary>
        private void Send(SimpleDBResponseEventHandler<object, ResponseEventArgs> handler, Action request)
        {
            // Enqueue and request happen under one lock so that two threads cannot interleave
            // them, which would make the queue order differ from the send order.
            lock (m_responseHandlers)
            {
                m_responseHandlers.Enqueue(handler);
                request();
            }
        }

        /// <summary>
        /// Returns the cached value, which is 0 until a select response has filled it; any mode
        /// other than Arcade reads the Casual score.
        /// </summary>
        public int GetPlayerScore(GameMode mode)
        {
            if (mode == GameMode.Arcade)
            {
                return m_playerHighscore.ScoreArcade;
            }
            else
            {
                return m_playerHighscore.ScoreCasual;
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted literal of a select
        /// expression, e.g. a'b becomes a''b; null passes through unchanged.
        /// </summary>
        private static string EscapeSelectValue(string value)
        {
            if (value == null)
            {
                return value;
            }

            return value.Replace("'", "''");
        }
        
        public void LoadPlayerScore()
        {
            // Without a ready m_facebookManager there is no user id to look up, so nothing is sent
            // and the score stays unread.
            if (!m_facebookManager.Ready)
            {
                return;
            }
            
            m_playerHighscore.fbId = m_facebookManager.UserId;
            m_playerHighscore.fbName = m_facebookManager.UserName;

            SimpleDBResponseEventHandler<object, ResponseEventArgs> handlerSelectPlayer = null;
            handlerSelectPlayer = (sender, args) =>
            {
                var response = args.Response as SelectResponse;
                if (response != null)
                {
                    SelectResult selectResult = response.SelectResult;

                    if (selectResult != null)
                    {
                        foreach (Item item in selectResult.Item)
                        {
                            foreach (Amazon.SimpleDB.Model.Attribute att in item.Attribute)
                            {
                                switch (att.Name)
                                {
                                        case "ScoreCasual":
                                        // Stored values are 12-digit zero-padded strings, so
                                        // int.Parse turns 000000001500 into 1500.
                                        m_playerHighscore.ScoreCasual = int.Parse(att.Value);
                                        break;

                                        case "ScoreArcade":
                                        m_playerHighscore.ScoreArcade = int.Parse(att.Value);
                                        break;

                                }

                            }    
                        }

                        // Raised even when no item matched: a new player has no item yet, keeps
                        // both scores at 0 and still counts as read below.
                        if (HighscorePlayerReceived != null)
                        {
                            HighscorePlayerReceived();
                        }
                        
                        // Only the first load requests the friends lists; later reloads caused by
                        // connection changes just refresh the player's scores.
                        if (!m_playerScoreRead)
                        {
                            m_playerScoreRead = true;

                            RequestFriendsHighscore(GameMode.Arcade);
                            RequestFriendsHighscore(GameMode.Casual);
                        }
                    }   
                }
                else
                {
                    // Any response that is not a select response resends the whole lookup,
                    // re-reading the user id and name.
                    LoadPlayerScore();
                }
            };

            // The item name is the user id, so at most one item matches. ConsistentRead makes a
            // score just written by StorePlayerHighscores visible.
            string selectExpression = "SELECT * FROM " +m_domainName+" WHERE itemName()='"+EscapeSelectValue(m_playerHighscore.fbId)+"'";
            Send(handlerSelectPlayer, () => m_sdb.Select (new SelectRequest()
            { 
                SelectExpression = selectExpression,
                ConsistentRead = true
            }));
        }
        
        /// <summary>
        /// Requests the top ten for one mode. The list and the mode are chosen here and captured by
        /// the handler, so the response fills the right list and raises the right event.
        /// </summary>
        public void RequestGlobalHighscore(GameMode mode)
        {
            SimpleDBResponseEventHandler<object, ResponseEventArgs> handlerSelectHighscore = null;
            
            string highscoreType = "";
            List<HighscoreStruct> globalHighscore = null;
            
            if (mode == GameMode.Arcade)
            {
                globalHighscore = m_globalHighscoreArcade;
                highscoreType = "ScoreArcade";
            }
            else
            {
                globalHighscore = m_globalHighscoreCasual;
                highscoreType = "ScoreCasual";
            }
            
            // Scores are stored as zero-padded strings and SimpleDB sorts strings
            // lexicographically, so 000000001500 sorts above 000000000900 just as 1500 does above
            // 900. The IS NOT null predicate drops players who have no score in this mode.
            string selectExpression = "SELECT * FROM " + m_domainName + " WHERE " + highscoreType + " IS NOT null ORDER BY " + highscoreType + " DESC LIMIT 10";

            handlerSelectHighscore = (sender, args) =>
            {
                var response = args.Response as SelectResponse;
                if (response != null)
                {
                    SelectResult selectResult = response.SelectResult;
                
                    if (selectResult != null)
                    {
                        // The list is cleared and refilled as one step under its own lock, so code
                        // that locks the same list never sees a half-filled board.
                        lock (globalHighscore)
                        {
                            globalHighscore.Clear();

                            foreach (Item item in selectResult.Item)
                            {
                                HighscoreStruct playerHighscore = new HighscoreStruct();
                                // The item name is the player's user id.
                                playerHighscore.fbId = item.Name;

                                foreach (Amazon.SimpleDB.Model.Attribute att in item.Attribute)
                                {
                                    switch (att.Name)
                                    {
                                            case "ScoreCasual":
                                            playerHighscore.ScoreCasual = int.Parse(att.Value);
                                            break;

                                            case "ScoreArcade":
                                            playerHighscore.ScoreArcade = int.Parse(att.Value);
                                            break;

                                            case "fbName":
                                            playerHighscore.fbName = att.Value;
                                            break;
                                    }
                                }
                                globalHighscore.Add(playerHighscore);
                            }
                        }
                        // Events fire after the lock is released, once the list holds the new
                        // results. A response that is not a select response is dropped with no
                        // retry and no event.
                        if (mode == GameMode.Arcade)
                        {
                            if (GlobalHighscoreArcadeReceived != null)
                            {
                                GlobalHighscoreArcadeReceived();
                            }
                        }
                        else
                        {
                            if (GlobalHighscoreCasualReceived != null)
                            {
                                GlobalHighscoreCasualReceived();
                            }
                        }
                    }
                }
            };
          
            Send(handlerSelectHighscore, () => m_sdb.Select(new SelectRequest() { SelectExpression = selectExpression, ConsistentRead = true }));
        }
        
        /// <summary>
        /// Fetches the scores of the player and of every friend marked Joined for one mode, ordered
        /// best first and with no limit on the count.
        /// </summary>
        public void RequestFriendsHighscore(GameMode mode)
        {
            if (!m_facebookManager.Ready)
            {
                return;
            }

            Dictionary<string, FriendStruct> friendList = m_facebookManager.Friends;
            int numIds = 0;

            // Clear friendId string
            m_friendIds.Clear();

            // Builds a comma-separated list of quoted ids: with joined friends a and c and user u,
            // the text becomes 'a','c','u'. The post-increment in numIds++ > 0 leaves the first id
            // without a leading comma.
            foreach (KeyValuePair<string, FriendStruct> entry in friendList)
            {
                if (entry.Value.Joined)
                {
                    if (numIds++ > 0) 
                    { 
                        m_friendIds.Append(","); 
                    }

                    m_friendIds.Append("'");
                    m_friendIds.Append(EscapeSelectValue(entry.Value.Id));
                    m_friendIds.Append("'");
                }
            }

            // The player's own id is always appended, so the in() list is never empty and the
            // player appears on the friends board.
            if (numIds++ > 0) 
            { 
                m_friendIds.Append(","); 
            }

            m_friendIds.Append("'");
            m_friendIds.Append(EscapeSelectValue(m_facebookManager.UserId));
            m_friendIds.Append("'");

            SimpleDBResponseEventHandler<object, ResponseEventArgs> handlerSelectHighscore = null;

            string highscoreType = "";
            List<HighscoreStruct> friendsHighscore = null;
            if (mode == GameMode.Arcade)
            {
                friendsHighscore = m_friendsHighscoreArcade;
                highscoreType = "ScoreArcade";
            }
            else
            {
                friendsHighscore = m_friendsHighscoreCasual;
                highscoreType = "ScoreCasual";
            }

            // Unlike the global query this has no LIMIT, so every matching friend is returned; the
            // zero padding keeps the string sort numeric here too.
            string selectExpression =  "SELECT * "+
            "FROM "+ m_domainName + " "+ 
            "WHERE itemName() in("+m_friendIds.ToString()+") AND "+highscoreType+" IS NOT NULL "+
            "ORDER BY "+highscoreType+" DESC";

            handlerSelectHighscore = (sender, args) =>
            {
                var response = args.Response as SelectResponse;
                if (response != null)
                {
                    SelectResult selectResult = response.SelectResult;

                    if (selectResult != null)
                    {
                        lock (friendsHighscore)
                        {
                            friendsHighscore.Clear();

                            foreach (Item item in selectResult.Item)
                            {
                                HighscoreStruct playerHighscore = new HighscoreStruct();
                                playerHighscore.fbId = item.Name;

                                foreach (Amazon.SimpleDB.Model.Attribute att in item.Attribute)
                                {
                                    switch (att.Name)
                                    {
                                            case "ScoreCasual":
                                            playerHighscore.ScoreCasual = int.Parse(att.Value);
                                            break;

                                            case "ScoreArcade":
                                            playerHighscore.ScoreArcade = int.Parse(att.Value);
                                            break;

                                            case "fbName":
                                            playerHighscore.fbName = att.Value;
                                            break;
                                    }
                                }
                                friendsHighscore.Add(playerHighscore);
                            }
                        }

                        if (mode == GameMode.Arcade)
                        {
                            if (FriendsHighscoreArcadeReceived != null)
                            {
                                FriendsHighscoreArcadeReceived();
                            }
                        }
                        else
                        {
                            if (FriendsHighscoreCasualReceived != null)
                            {
                            FriendsHighscoreCasualReceived();
                            }
                        }
                    }
                }
                else
                {
                    // Retries the same mode by rebuilding the id list from the current friends, so
                    // friends who joined in the meantime are included.
                    RequestFriendsHighscore(mode);
                }
            };
           
            Send(handlerSelectHighscore, () => m_sdb.Select (new SelectRequest() { SelectExpression = selectExpression, ConsistentRead = true }));
        }
        
        /// <summary>
        /// Stores only a strictly higher Arcade score, and only after the player's stored scores
        /// have been read. An equal or lower score, or any score before that read, is ignored and
        /// never saved.
        /// </summary>
        public void NewScoreArcade(int score)
        {
            if (m_playerScoreRead)
            {
                if (score > m_playerHighscore.ScoreArcade)
                {
                    m_playerHighscore.ScoreArcade = score;
                    StorePlayerHighscores(GameMode.Arcade);
                }
            }
        }

        /// <summary>
        /// Casual counterpart of NewScoreArcade, with the same read check and strictly-higher rule.
        /// </summary>
        public void NewScoreCasual(int score)
        {
            if (m_playerScoreRead)
            {
                if (score > m_playerHighscore.ScoreCasual)
                {
                    m_playerHighscore.ScoreCasual = score;
                    StorePlayerHighscores(GameMode.Casual);
                }
            }
        }

        /// <summary>
        /// Writes the player's name and the score of one mode to the item named by the player's id.
        /// The caller has already raised the in-memory score, so an early return here leaves that
        /// score unsaved.
        /// </summary>
        private void StorePlayerHighscores(GameMode gameMode)
        {
            // Takes the id from m_facebookManager when no load has set it; if that manager isn't
            // ready, the write is skipped.
            if (m_playerHighscore.fbId == null)
            {
                if (!m_facebookManager.Ready)
                {
                    return;
                }
                
                m_playerHighscore.fbId = m_facebookManager.UserId;
                m_playerHighscore.fbName = m_facebookManager.UserName;
            }
            
            SimpleDBResponseEventHandler<object, ResponseEventArgs> handler = null;
            // The handler does nothing, but it must be queued: every response dequeues one
            // handler, so sending without it would hand later select responses to the wrong
            // handlers.
            handler = (senderAmazon, args) =>
            {
            };

            string playerId     = m_playerHighscore.fbId;
            string playerName   = m_playerHighscore.fbName;

            PutAttributesRequest request = new PutAttributesRequest() { DomainName = m_domainName, ItemName = playerId };
         
            var attribute = request.Attribute;
            // Replace true overwrites the existing value instead of adding a second value to the
            // attribute.
            attribute.Add(new ReplaceableAttribute().WithName("fbName").WithValue(playerName).WithReplace(true));
            
            int scoreArcade = m_playerHighscore.ScoreArcade;
            int scoreCasual = m_playerHighscore.ScoreCasual;

            // Pads to 12 digits so that string order matches numeric order in the ORDER BY
            // queries, e.g. 1500 becomes 000000001500.
            string scoreArcadeEncoded = AmazonSimpleDBUtil.EncodeZeroPadding(scoreArcade, 12);
            string scoreCasualEncoded = AmazonSimpleDBUtil.EncodeZeroPadding(scoreCasual, 12);

            // Only this mode's score is written, so the other mode's stored value stays as it is.
            if (gameMode == GameMode.Arcade)
            {
                attribute.Add(new ReplaceableAttribute().WithName("ScoreArcade").WithValue(scoreArcadeEncoded).WithReplace(true));
            }
            else
            {
                attribute.Add(new ReplaceableAttribute().WithName("ScoreCasual").WithValue(scoreCasualEncoded).WithReplace(true));
            }

            Send(handler, () => m_sdb.PutAttributes(request));
        }
        
        /// <summary>
        /// Returns the live list that the response handler clears and refills, not a copy; it is
        /// empty until the first response for that mode.
        /// </summary>
        public List<HighscoreStruct> GetGlobalHighscore(GameMode mode)
        {
            if (mode == GameMode.Arcade)
            {
                return m_globalHighscoreArcade;
            }
            else            
            {
                return m_globalHighscoreCasual;
            }
        }
        /// <summary>
        /// Like GetGlobalHighscore, but for the player and the joined friends.
        /// </summary>
        public List<HighscoreStruct> GetFriendsHighscore(GameMode mode)
        {
            if (mode == GameMode.Arcade)
            {
                return m_friendsHighscoreArcade;
            }
            else
            {
                 return m_friendsHighscoreCasual;
            }
        }
    }
}
