/*
 * Defines the game-mode values and the persisted save record: highscores per mode, currency
 * counts, upgrade levels, consumable stock, unlocks, first-run flags, lifetime statistics and
 * timestamps of credits sent to friends.
 */
using System;
using System.Collections.Generic;
using SyveRa;

namespace LorraDor
{
	public enum GameMode {
		Casual = 0,
		Arcade = 1
	}

	/// <summary>
	/// Records the time a credit was sent to a named friend.
	/// </summary>
	public struct SendCreditTimeStruct
	{
		public String FriendName;
		public DateTime time;
	}

	public struct SaveDataStruct
	{
		public long HighscoreCasual;
		public long HighscoreArcade;
		
		public string FBId;
		public string Guid;

		public int NumOfCoins;
		public int NumOfBills;
		public int NumOfCredits;
		
		public int RunnerShootLevel1;
		public int RunnerHitboxLevel1;

		public int RunnerShootLevel2;
		public int RunnerHitboxLevel2;

		public int RunnerShootLevel3;
		public int RunnerHitboxLevel3;

		public DateTime Date;
		public int Version;
		public int LastMode;
		public bool SaveArea;

		/// <summary>
		/// Being a reference type, this list is shared by copies of the struct, unlike the value
		/// fields, and a default instance holds null here.
		/// </summary>
		public List<SendCreditTimeStruct> SendCreditTimes;
		public DateTime EarnCreditStartTime;
		
		/// <summary>
		/// One stock count per consumable item kind.
		/// </summary>
		public int NumOfFlightRush1;
		public int NumOfFlightRush2;
		public int NumOfLiveShield;
		public int NumOfBulletCancel;
		public int NumOfSlowDown;
		public int NumOfSurprise;
		public int NumOfDeferred;
		
		public bool ExtraShipMagnet;
		public bool ExtraShipAutoShield;
		public bool ExtraShipFlightRush;
		
		public int SelectedShip;
		
		public bool RunnerFirstStart;
		public bool ArcadeFirstStart;
		
		public long RunnerTotalDistance;
		public double RunnerTotalPlaytime;
		public long RunnerTotalCoins;
		
		public double ArcadeTotalPlaytime;
		public long ArcadeTotalVoltage;
		public long ArcadeTotalEnemies;
		
		public bool FirstFacebookLogin;
		public bool FirstRating;
		public bool FirstFriendInvite;
		
		public FacebookPublishPermit ScorePublishPermit;
	}
}
