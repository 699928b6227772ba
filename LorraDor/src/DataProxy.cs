/*
 * Gives the rest of the game one place to read and change the player's saved progress, all of
 * which lives in the SaveData value held by SaveDataManager. Reads go straight to that value; most
 * writers copy it, change one field, assign it back and then call DoSaveGame, which writes the
 * file on a background thread. The statistics adders, first-time flags and publish permit change
 * memory only and reach disk with the next save, for example through SaveGameStats. Highscore
 * methods also feed HighscoreManager and FacebookManager, and Initialize must run first because it
 * loads the save data and hooks the Facebook permit event.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using SyveRa;

namespace LorraDor
{
    public class DataProxy
    {
        /// <summary>
        /// Set by injection; all four must be assigned before Initialize or any getter runs, since
        /// every method dereferences them without a null check.
        /// </summary>
        [Inject]
        public SaveDataManager m_saveDataManager { private get; set; }
        [Inject]
        public HighscoreManager m_highscoreManager { private get; set; }
        [Inject]
        public FacebookManager m_facebookManager { private get; set; }
        [Inject]
        public ISysIndependent m_sysIndependent { protected get; set; }

        /// <summary>
        /// Held in memory only and never written to the save file; it is independent of the
        /// persisted SaveArea flag read by GetSaveArea.
        /// </summary>
        private Rectangle? m_saveAreaRect = null;
        public Rectangle? SaveAreaRect
        {
            get { return m_saveAreaRect; }
            set { m_saveAreaRect = value; }
        }

        /// <summary>
        /// Loads the save data first, so every later getter sees either the stored file or fresh
        /// defaults; calling this twice would subscribe the permit handler twice.
        /// </summary>
        public void Initialize()
        {
            m_saveDataManager.Initialize();
            // Keeps the stored permit in step with the Facebook side, but SetScorePublishPermit
            // does not save, so the new permit reaches disk only with the next DoSaveGame.
            m_facebookManager.PublishPermitChanged += (permit) => 
            { 
                SetScorePublishPermit(permit);
            };
        }

        public void ResetToDefaultValues()
        {
            m_saveDataManager.SetDefaultValues();
        }

        /// <summary>
        /// Returns the larger of the local casual record and the Facebook score. For example,
        /// Facebook 1200 and local 900 give 1200. When offline or Facebook isn't ready, the
        /// Facebook value stays 0 and the local record wins.
        /// </summary>
        public long GetHighscoreCasual()
        {
            long localScore = 0;
            if (m_sysIndependent.IsInternetConnected() && m_facebookManager.Ready)
            {
                localScore = (long) m_facebookManager.HighScore;
            }

            long ret = m_saveDataManager.SaveData.HighscoreCasual;
            if(localScore > ret)
            {
                ret = localScore;
            }
            return ret;
        }

        /// <summary>
        /// Persists the score only when it beats the stored record, but always reports it to the
        /// highscore manager and, when ready, to Facebook, so a lower run still counts as a
        /// submitted score.
        /// </summary>
        public void SetHighscoreCasual(long highscore)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            // The copy is changed and assigned back through the setter before saving, so
            // DoSaveGame serializes the updated record; equal scores do not trigger a save.
            if (highscore > data.HighscoreCasual)
            {
                data.HighscoreCasual = highscore;
                m_saveDataManager.SaveData = data;
                m_saveDataManager.DoSaveGame();
            }
            
            // The long score is narrowed to int for the highscore and Facebook calls; values
            // beyond the int range do not fit.
            m_highscoreManager.NewScoreCasual((int)highscore);
            if(m_facebookManager.Ready)
            {
                long fbHighscore = m_facebookManager.HighScore;
                // Passes the stored permit so the Facebook side can decide whether the score may
                // be published.
                m_facebookManager.SetScore((int)highscore, m_saveDataManager.SaveData.ScorePublishPermit);
            }
        }

        /// <summary>
        /// Same max rule as the casual mode, but the online value comes from
        /// HighscoreManager.GetPlayerScore, gated on connectivity and Facebook readiness.
        /// </summary>
        public long GetHighscoreArcade()
        {
            long localScore = 0;
            if (m_sysIndependent.IsInternetConnected() && m_facebookManager.Ready)
            {
                localScore = m_highscoreManager.GetPlayerScore(GameMode.Arcade);
            }

            long ret = m_saveDataManager.SaveData.HighscoreArcade;
            if(localScore > ret)
            {
                ret = localScore;
            }
            return ret;
        }

        /// <summary>
        /// Unlike the casual setter, this one never pushes to Facebook; only the local record and
        /// HighscoreManager are updated.
        /// </summary>
        public void SetHighscoreArcade(long highscore)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            if (highscore > data.HighscoreArcade)
            {
                data.HighscoreArcade = highscore;
                m_saveDataManager.SaveData = data;
                m_saveDataManager.DoSaveGame();
            }
            m_highscoreManager.NewScoreArcade((int)highscore);
        }

        /// <summary>
        /// Flushes whatever is in memory, including the counters and flags whose setters don't save
        /// by themselves.
        /// </summary>
        public void SaveGameStats()
        {
            m_saveDataManager.DoSaveGame();
        }

        public string GetGuid()
        {
            return m_saveDataManager.SaveData.Guid;
        }

        public string GetFBId()
        {
            return m_saveDataManager.SaveData.FBId;
        }

        /// <summary>
        /// Same copy, change, assign back, save sequence used by most setters here; skipping the
        /// assignment would leave the manager's value unchanged.
        /// </summary>
        public void SetFBId(string fbId)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.FBId = fbId;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public int GetNumOfCoins()
        {
            return m_saveDataManager.SaveData.NumOfCoins;
        }

        public void SetNumOfCoins(int coins)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.NumOfCoins = coins;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        /// <summary>
        /// Each of ships 0, 1 and 2 has its own shoot level; any other SelectedShip value throws,
        /// so SelectedShip must stay in that range.
        /// </summary>
        public int GetRunnerShootLevel()
        {
            switch (m_saveDataManager.SaveData.SelectedShip)
            {
                case 0:
                    return m_saveDataManager.SaveData.RunnerShootLevel1;
                case 1:
                    return m_saveDataManager.SaveData.RunnerShootLevel2;
                case 2:
                    return m_saveDataManager.SaveData.RunnerShootLevel3;
                default:
                    throw new Exception("DataProxy: Invalid Ship ID");
            }
        }

        /// <summary>
        /// Writes the level of the currently selected ship, so SetSelectedShip must be called first
        /// to upgrade a different ship.
        /// </summary>
        public void SetRunnerShootLevel(int level)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;

            // With a ship id outside 0 to 2 no field matches, nothing changes and the unchanged
            // data is still saved, unlike the getter, which throws.
            switch (m_saveDataManager.SaveData.SelectedShip)
            {
                case 0:
                    data.RunnerShootLevel1 = level;
                    break;
                case 1:
                    data.RunnerShootLevel2 = level;
                    break;
                case 2:
                    data.RunnerShootLevel3 = level;
                    break;
            }

            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        /// <summary>
        /// Same per-ship layout and range rule as GetRunnerShootLevel, applied to the hitbox
        /// levels.
        /// </summary>
        public int GetRunnerHitboxLevel()
        {
            switch (m_saveDataManager.SaveData.SelectedShip)
            {
                case 0:
                    return m_saveDataManager.SaveData.RunnerHitboxLevel1;
                case 1:
                    return m_saveDataManager.SaveData.RunnerHitboxLevel2;
                case 2:
                    return m_saveDataManager.SaveData.RunnerHitboxLevel3;
                default:
                    throw new Exception("DataProxy: Invalid Ship ID");
            }
        }

        public void SetRunnerHitboxLevel(int level)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            switch (m_saveDataManager.SaveData.SelectedShip)
            {
                case 0:
                    data.RunnerHitboxLevel1 = level;
                    break;
                case 1:
                    data.RunnerHitboxLevel2 = level;
                    break;
                case 2:
                    data.RunnerHitboxLevel3 = level;
                    break;
            }

            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        /// <summary>
        /// LastMode is stored as int and cast back without range checks, so any stored number
        /// becomes a GameMode value, named or not.
        /// </summary>
        public GameMode GetGametMode()
        {
            return (GameMode)m_saveDataManager.SaveData.LastMode;
        }

        public void SetGameMode(GameMode gameMode)
        {
            int gm = (int) gameMode;
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.LastMode = gm;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();

        }

        public bool GetSaveArea()
        {
            return m_saveDataManager.SaveData.SaveArea;
        }

        public void SetSaveArea(bool saveArea)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.SaveArea = saveArea;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        /// <summary>
        /// Adds without bounds, so a negative argument removes credits.
        /// </summary>
        public void AddCredits(int numOfCredits)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.NumOfCredits = data.NumOfCredits + numOfCredits;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        /// <summary>
        /// Decrements unconditionally, so from 0 the balance becomes -1; callers that need a floor
        /// check GetNumOfCredits first.
        /// </summary>
        public void SpendCredit()
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.NumOfCredits = data.NumOfCredits - 1;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public int GetNumOfCredits()
        {
            return m_saveDataManager.SaveData.NumOfCredits;
        }

        /// <summary>
        /// Looks up the last time credits were sent to this friend; if several entries match, the
        /// first in list order wins.
        /// </summary>
        public DateTime GetSendCreditTime(string friendName)
        {
            if (m_saveDataManager.SaveData.SendCreditTimes.Any(item => item.FriendName == friendName))
            {
                return m_saveDataManager.SaveData.SendCreditTimes.First(item => item.FriendName == friendName).time;
            }
            // A friend with no entry gets DateTime with zero ticks, far in the past, so
            // CheckSendCreditReady reports them as ready.
            return new DateTime(0);
        }

        /// <summary>
        /// Stamps every listed friend with the same time and saves once after the loop; an empty
        /// list still triggers a save.
        /// </summary>
        public void SetSendCreditTime(List<string> friendIds, DateTime dateTime)
        {
            foreach (var friendId in friendIds)
            {
                // The list is changed in place through the getter, so no write-back is needed;
                // removing first keeps at most one entry per friend.
                m_saveDataManager.SaveData.SendCreditTimes.RemoveAll(item => item.FriendName == friendId);
                SendCreditTimeStruct item = new SendCreditTimeStruct();
                item.FriendName = friendId;
                item.time = dateTime;
                m_saveDataManager.SaveData.SendCreditTimes.Add(item);
            }
            m_saveDataManager.DoSaveGame();
        }

        /// <summary>
        /// Ready once more than 12 hours have passed since the last send to this friend, measured
        /// in local time.
        /// </summary>
        public bool CheckSendCreditReady(string friendName)
        {
            var lastTime = GetSendCreditTime(friendName);
            var diff = (DateTime.Now - lastTime);
            // Strictly greater: sent at 08:00 and checked at 20:00 gives exactly 12 hours and
            // false, while 20:30 gives 12.5 and true.
            if (diff.TotalHours > 12)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds to the current coin count, whereas SetNumOfCoins overwrites it; negative counts
        /// subtract.
        /// </summary>
        public void AddCoins(int count)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.NumOfCoins = data.NumOfCoins + count;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public void AddBills(int numOfBills)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.NumOfBills = data.NumOfBills + numOfBills;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public int GetNumOfBills()
        {
            return m_saveDataManager.SaveData.NumOfBills;
        }

        public void AddFlightRush1(int value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.NumOfFlightRush1 = data.NumOfFlightRush1 + value;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public int GetNumOfFlightRush1()
        {
            return m_saveDataManager.SaveData.NumOfFlightRush1;
        }

        public void AddFlightRush2(int value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.NumOfFlightRush2 = data.NumOfFlightRush2 + value;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public int GetNumOfFlightRush2()
        {
            return m_saveDataManager.SaveData.NumOfFlightRush2;
        }

        public void AddLiveShield(int value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.NumOfLiveShield = data.NumOfLiveShield + value;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public int GetNumOfLiveShield()
        {
            return m_saveDataManager.SaveData.NumOfLiveShield;
        }

        public void AddBulletCancel(int value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.NumOfBulletCancel = data.NumOfBulletCancel + value;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public int GetNumOfBulletCancel()
        {
            return m_saveDataManager.SaveData.NumOfBulletCancel;
        }

        public void AddSlowDown(int value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.NumOfSlowDown = data.NumOfSlowDown + value;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public int GetNumOfSlowDown()
        {
            return m_saveDataManager.SaveData.NumOfSlowDown;
        }

        public void AddSurprise(int value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.NumOfSurprise = data.NumOfSurprise + value;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public int GetNumOfSurprise()
        {
            return m_saveDataManager.SaveData.NumOfSurprise;
        }

        public void AddDeferred(int value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.NumOfDeferred = data.NumOfDeferred + value;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public int GetNumOfDeferred()
        {
            return m_saveDataManager.SaveData.NumOfDeferred;
        }

        /// <summary>
        /// Maps each stock item to its counter and throws for any value not listed.
        /// </summary>
        public int GetNumOfStockItem(StockItem item)
        {
            switch(item)
            {
                case StockItem.FlightRush1:
                    return GetNumOfFlightRush1();
                case StockItem.FlightRush2:
                    return GetNumOfFlightRush2();
                // LifeShield reads the counter stored under the LiveShield name.
                case StockItem.LifeShield:
                    return GetNumOfLiveShield();
                case StockItem.BulletCancel:
                    return GetNumOfBulletCancel();
                case StockItem.SlowDown:
                    return GetNumOfSlowDown();
                case StockItem.Surprise:
                    return GetNumOfSurprise();
                case StockItem.DeferredDestruction:
                    return GetNumOfDeferred();
                default:
                    throw new Exception("DataProxy: Invalid StockItem");
            }
        }

        public void SetExtraShipMagnet(bool value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.ExtraShipMagnet = value;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public bool GetExtraShipMagnet()
        {
            return m_saveDataManager.SaveData.ExtraShipMagnet;
        }

        public void SetExtraShipAutoShield(bool value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.ExtraShipAutoShield = value;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public bool GetExtraShipAutoShield()
        {
            return m_saveDataManager.SaveData.ExtraShipAutoShield;
        }

        public void SetExtraShipFlightRush(bool value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.ExtraShipFlightRush = value;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public bool GetExtraShipFlightRush()
        {
            return m_saveDataManager.SaveData.ExtraShipFlightRush;
        }

        public int GetSelectedShip()
        {
            return m_saveDataManager.SaveData.SelectedShip;
        }

        public void SetSelectedShip(int shipNr)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.SelectedShip = shipNr;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public bool GetRunnerFirstStart()
        {
            return m_saveDataManager.SaveData.RunnerFirstStart;
        }

        /// <summary>
        /// This bool overload, despite its name, writes RunnerFirstStart, not SelectedShip; the int
        /// overload above sets the ship.
        /// </summary>
        public void SetSelectedShip(bool value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.RunnerFirstStart = value;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public bool GetArcadeFirstStart()
        {
            return m_saveDataManager.SaveData.ArcadeFirstStart;
        }

        public void SetArcadeFirstStart(bool value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.ArcadeFirstStart = value;
            m_saveDataManager.SaveData = data;
            m_saveDataManager.DoSaveGame();
        }

        public long GetRunnerTotalDistance()
        {
            return m_saveDataManager.SaveData.RunnerTotalDistance;
        }

        /// <summary>
        /// Changes memory only; the distance reaches disk with the next save. The int argument is
        /// added to the long total.
        /// </summary>
        public void AddRunnerTotalDistance(int value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.RunnerTotalDistance = data.RunnerTotalDistance + value;
            m_saveDataManager.SaveData = data;
        }

        public double GetRunnerTotalPlaytime()
        {
            return m_saveDataManager.SaveData.RunnerTotalPlaytime;
        }

        /// <summary>
        /// Divides by 1000 before adding, so the argument is counted in thousandths of the stored
        /// unit.
        /// </summary>
        public void AddRunnerTotalPlaytime(float value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            // For example, 2500 adds 2.5; the float quotient is widened to double when added.
            data.RunnerTotalPlaytime = data.RunnerTotalPlaytime + value/1000f;
            m_saveDataManager.SaveData = data;
        }

        public long GetRunnerTotalCoins()
        {
            return m_saveDataManager.SaveData.RunnerTotalCoins;
        }

        public void AddRunnerTotalCoins(int value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.RunnerTotalCoins = data.RunnerTotalCoins + value;
            m_saveDataManager.SaveData = data;
        }

        public double GetArcadeTotalPlaytime()
        {
            return m_saveDataManager.SaveData.ArcadeTotalPlaytime;
        }

        /// <summary>
        /// Besides the playtime total, moves EarnCreditStartTime later by the same number of
        /// milliseconds; neither change is saved here.
        /// </summary>
        public void AddArcadeTotalPlaytime(float value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.ArcadeTotalPlaytime = data.ArcadeTotalPlaytime + value/1000f;
            // For example, 60000 adds 60 to the playtime and shifts the start time by one minute.
            data.EarnCreditStartTime = data.EarnCreditStartTime + TimeSpan.FromMilliseconds(value);
            m_saveDataManager.SaveData = data;
        }

        public DateTime GetEarnCreditStartTime()
        {
            return m_saveDataManager.SaveData.EarnCreditStartTime;
        }

        /// <summary>
        /// Shifts the start time by the given milliseconds without touching playtime; negative
        /// values move it earlier.
        /// </summary>
        public void AddEarnCreditStartTime(float value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.EarnCreditStartTime = data.EarnCreditStartTime + TimeSpan.FromMilliseconds(value);
            m_saveDataManager.SaveData = data;
        }

        /// <summary>
        /// Resets the start time to the current local time, in memory only.
        /// </summary>
        public void SetEarnCreditStartTimeNow()
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.EarnCreditStartTime = DateTime.Now;
            m_saveDataManager.SaveData = data;
        }

        public long GetArcadeTotalVoltage()
        {
            return m_saveDataManager.SaveData.ArcadeTotalVoltage;
        }

        public void AddArcadeTotalVoltage(int value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.ArcadeTotalVoltage = data.ArcadeTotalVoltage + value;
            m_saveDataManager.SaveData = data;
        }

        public long GetArcadeTotalEnemies()
        {
            return m_saveDataManager.SaveData.ArcadeTotalEnemies;
        }

        public void AddArcadeTotalEnemies(int value)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.ArcadeTotalEnemies = data.ArcadeTotalEnemies + value;
            m_saveDataManager.SaveData = data;
        }

        public bool GetFirstFacebookLogin()
        {
            return m_saveDataManager.SaveData.FirstFacebookLogin;
        }

        public bool GetFirstRating()
        {
            return m_saveDataManager.SaveData.FirstRating;
        }

        public bool GetFirstFriendInvite()
        {
            return m_saveDataManager.SaveData.FirstFriendInvite;
        }

        /// <summary>
        /// Logs the event and clears the flag, so GetFirstFacebookLogin returns false from then on;
        /// the cleared flag is stored only with the next save.
        /// </summary>
        public void DoneFirstFacebookLogin()
        {
            StatisticsTracker.LogEvent("FirstTimeFacebookLogin");
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.FirstFacebookLogin = false;
            m_saveDataManager.SaveData = data;
        }

        public void DoneFirstRating()
        {
            StatisticsTracker.LogEvent("AppRated");
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.FirstRating = false;
            m_saveDataManager.SaveData = data;
        }

        public void DoneFirstFriendInvite()
        {
            StatisticsTracker.LogEvent("FirstTimeFriendInvite");
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.FirstFriendInvite = false;
            m_saveDataManager.SaveData = data;
        }

        public FacebookPublishPermit GetScorePublishPermit()
        {
            return m_saveDataManager.SaveData.ScorePublishPermit;
        }

        /// <summary>
        /// Changes memory only; the value is used by SetHighscoreCasual and written with the next
        /// DoSaveGame.
        /// </summary>
        public void SetScorePublishPermit(FacebookPublishPermit permit)
        {
            SaveDataStruct data = m_saveDataManager.SaveData;
            data.ScorePublishPermit = permit;
            m_saveDataManager.SaveData = data;
        }

        
    }
}
