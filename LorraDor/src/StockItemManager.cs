/*
 * Manages the consumable stock items a player can spend during a run, and draws their buttons and
 * HUD icons. OnLevelStart lays out buttons for the start items in stock. Update reads input to
 * spend them and handles the post-death Deferred Destruction prompt opened by
 * DisplayPostDieItemSelection. It also handles the bullet cancel and the double-tap slow down.
 * Draw shows the buttons, item messages and icons of what remains. Stock counts live in DataProxy
 * and are decremented on use, while per-run effects stay in fields that Clear resets.
 */
namespace LorraDor
{
	using System;
	using System.Collections.Generic;
   using SyveRa;
   using Microsoft.Xna.Framework;
   using Microsoft.Xna.Framework.Input;
   using Microsoft.Xna.Framework.Graphics;

   public class StockItemManager
   {           
      [Inject]
      public IGameTime m_gameTime { private get; set; }
      [Inject]
      public IContentLoader m_contentLoader { private get; set; }
      [Inject]
      public ISystemInfo m_systemInfo { private get; set; }
      [Inject]
      public DataProxy m_dataProxy { private get; set; }
      [Inject]
      public ISceneManager m_sceneManager { private get; set; }
      [Inject]
      public ITouchInput m_touchInput { private get; set; }
      [Inject]
      public RunnerModeManager m_runnerModeManager { private get; set; }
      [Inject]
      public ITextRenderer m_textRenderer { private get; set; }
      [Inject]
      public BulletManager m_bulletManager { private get; set; }
      [Inject]
      public DropItemManager m_dropItemManager { private get; set; }
      [Inject]
      public ControlInput m_controlInput { private get; set; }
      [Inject]
      public ISoundManager m_soundManager { private get; set; }

      /// <summary>
      /// Per-button data for one stock item. Position is the button center in canvas coordinates,
      /// and Selected hides the button and blocks a second use.
      /// </summary>
      private struct StockItemStruct
      {
         public BelbedorTexture2D Texture;
         public StockItem StockItem;
         public Vector2 Position;
         public int Count;
         public bool Selected;
      }
      /// <summary>
      /// Indexes into m_onStartItems for the items that had stock at level start, in slot order;
      /// Update and Draw visit only these slots.
      /// </summary>
      private List<int> m_availableStartItems = new List<int>(4);
      /// <summary>
      /// Fixed slots: 0 FlightRush1, 1 FlightRush2, 2 LifeShield, 3 Surprise. Update,
      /// CreateSurpriseItem and Draw refer to slots 0, 1 and 2 by number.
      /// </summary>
      private StockItemStruct[] m_onStartItems;
      private StockItemStruct[] m_onEndItems;
      private StockItemStruct[] m_onGameItems;

      /// <summary>
      /// Center of the button area in screen fractions; the start row and the single end button are
      /// both placed around it.
      /// </summary>
      private Vector2 m_itemButtonPositionCenter = new Vector2(0.5f, 0.3f);
      private const float m_itemButtonWidth = 0.17f;
      private int m_lifeShield = 0;
      private bool m_doubleCoin = false;
      private bool m_itemProbabilityBoost = false;
      private bool m_deferredDeath = false;
      /// <summary>
      /// Width 0.17 and height 0.17 times the screen ratio, set in Initialize and used for every
      /// button hit test.
      /// </summary>
      private Vector2 m_itemButtonSize;
      private bool m_showStartItems = false;
      private float m_showStartTime = 0;
      /// <summary>
      /// Start buttons accept touches for this long, in total game time, after OnLevelStart.
      /// </summary>
      private float m_showStartItemsDuration = 5000.0f;
      private bool m_showSurpriseText = false;
      private float m_showSurpriseTextTime = 0.0f;
      private string m_surpriseText;
      /// <summary>
      /// Input count from the previous Update: the number of touches, plus one each for a held
      /// right mouse button and a held Space key.
      /// </summary>
      private int m_previousTouchCount = 0;
      private bool m_bulletCancelUsed = false;
      private bool m_slowDown = false;
      private float m_slowDownTime = 0.0f;
      /// <summary>
      /// Slow-down uses left in this run; Clear restores it to 3.
      /// </summary>
      private int m_slowDownUsePerRun = 3;
      private bool m_showEndItems = false;
      private float m_showEndTime = 0.0f;

      private SyveRa.Random m_random;
      private BelbedorTexture2D m_bulletCancelTexture;
      private BelbedorTexture2D m_slowDownTexture;

      public int LifeShield
      {
         get { return m_lifeShield; }
         set { m_lifeShield = value; }
      }

      public bool DoubleCoin
      {
         get { return m_doubleCoin; }
         set { m_doubleCoin = value; }
      }

      public bool ItemProbabilityBoost
      {
         get { return m_itemProbabilityBoost; }
         set { m_itemProbabilityBoost = value; }
      }

      /// <summary>
      /// Set by Update when the Deferred Destruction button is touched; while true, slow down
      /// cannot start.
      /// </summary>
      public bool DeferredDeath
      {
         get { return m_deferredDeath; }
         set { m_deferredDeath = value; }
      }

      /// <summary>
      /// True while the post-death prompt is open.
      /// </summary>
      public bool ShowEndItems
      {
         get { return m_showEndItems; }
      }

      public void Initialize()
      {
         m_onStartItems = new StockItemStruct[4];
         m_onEndItems = new StockItemStruct[1];
         m_onGameItems = new StockItemStruct[2];

         // Height is the width times GameScreenRatio, the same factor Draw uses to space the HUD
         // icons.
         m_itemButtonSize = new Vector2(m_itemButtonWidth, m_itemButtonWidth * m_systemInfo.GameScreenRatio());         

         m_onStartItems[0] = new StockItemStruct();
         m_onStartItems[0].Texture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/button_flight_rush_1", "level");
         m_onStartItems[0].StockItem = StockItem.FlightRush1;
         m_onStartItems[1].Texture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/button_flight_rush_2", "level");
         m_onStartItems[1].StockItem = StockItem.FlightRush2;
         m_onStartItems[2].Texture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/button_life_shield", "level");
         m_onStartItems[2].StockItem = StockItem.LifeShield;
         m_onStartItems[3].Texture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/button_surprise_coil", "level");
         m_onStartItems[3].StockItem = StockItem.Surprise;

         m_onEndItems[0] = new StockItemStruct();
         m_onEndItems[0].Texture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/button_deferred_destruction", "level");
         m_onEndItems[0].StockItem = StockItem.DeferredDestruction;

         m_bulletCancelTexture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/button_bullet_cancel", "level");
         m_slowDownTexture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/button_slow_down", "level");
         m_random = new SyveRa.Random();
      
         // Clear gives the per-run fields and the time scale their starting values.
         Clear();
      }

      public void Update()
      {
         // Closes the start row once 5000 have passed since OnLevelStart, even if nothing was
         // chosen.
         if (m_gameTime.GetTotalGameTime() - m_showStartTime > m_showStartItemsDuration)
         {
            m_showStartItems = false;
         }

         if (m_showStartItems)
         {
            int numOfAvailableItems = m_availableStartItems.Count;
            for (int i = 0; i < numOfAvailableItems; i++)
            {              
               // Skips buttons already used, and buttons hidden because their partner flight rush
               // was chosen.
               if (!m_onStartItems[m_availableStartItems[i]].Selected)
               {
                  for (int n = 0; n < m_touchInput.TouchList.Count; n++)
                  {
                     BelbedorTouchLocation myTouch = m_touchInput.TouchList[n];

                     Vector2 min = m_onStartItems[m_availableStartItems[i]].Position - m_itemButtonSize * 0.5f;
                     Vector2 max = m_onStartItems[m_availableStartItems[i]].Position + m_itemButtonSize * 0.5f;

                     // Bounds are strict, so a touch exactly on an edge misses, and a touch only
                     // counts while TouchEvent is set.
                     if (myTouch.GamePositionCanvas.X > min.X && myTouch.GamePositionCanvas.X < max.X && myTouch.GamePositionCanvas.Y > min.Y && myTouch.GamePositionCanvas.Y < max.Y && m_touchInput.TouchEvent)
                     {
                        m_onStartItems[m_availableStartItems[i]].Selected = true;

                        // Each item decrements its own stock in DataProxy. The two flight rushes
                        // exclude each other: choosing one marks the other selected too, so it
                        // vanishes. FlightRush2 doubles both SpeedUpOn arguments of FlightRush1.
                        if (m_onStartItems[m_availableStartItems[i]].StockItem == StockItem.FlightRush1)
                        {
                           m_dataProxy.AddFlightRush1(-1);
                           m_runnerModeManager.SpeedUpOn(30000.0f, 10.0f);
                           m_onStartItems[1].Selected = true;
                           m_soundManager.PlayEffect("sounds/flight_rush");
                        }
                        else if (m_onStartItems[m_availableStartItems[i]].StockItem == StockItem.FlightRush2)
                        {
                           m_dataProxy.AddFlightRush2(-1);
                           m_runnerModeManager.SpeedUpOn(60000.0f, 20.0f);
                           m_onStartItems[0].Selected = true;
                           m_soundManager.PlayEffect("sounds/flight_rush");
                        }
                        else if (m_onStartItems[m_availableStartItems[i]].StockItem == StockItem.LifeShield)
                        {
                           m_dataProxy.AddLiveShield(-1);
                           m_lifeShield++;
                        }
                        else if (m_onStartItems[m_availableStartItems[i]].StockItem == StockItem.Surprise)
                        {
                           m_dataProxy.AddSurprise(-1);

                           CreateSurpriseItem();
                        }
                     }
                  }
               }
            }
         }
         
         if (m_showEndItems)
         {
            // The prompt waits 2000 of total game time. With no touch, it closes and the game
            // resumes without a deferred death.
            if (m_gameTime.GetTotalGameTime() - m_showEndTime > 2000.0f)
            {
               m_showEndItems = false;
               m_gameTime.Continue();
            }
            else
            {
               // Any touch event ends the prompt, but only a touch inside the centered button
               // spends a Deferred item and sets m_deferredDeath.
               if (m_touchInput.TouchEvent)
               {
                  for (int n = 0; n < m_touchInput.TouchList.Count; n++)
                  {
                     BelbedorTouchLocation myTouch = m_touchInput.TouchList[n];

                     Vector2 min = m_itemButtonPositionCenter - m_itemButtonSize * 0.5f;
                     Vector2 max = m_itemButtonPositionCenter + m_itemButtonSize * 0.5f;

                     if (myTouch.GamePositionCanvas.X > min.X && myTouch.GamePositionCanvas.X < max.X && myTouch.GamePositionCanvas.Y > min.Y && myTouch.GamePositionCanvas.Y < max.Y)
                     {
                        m_dataProxy.AddDeferred(-1);
                        m_deferredDeath = true;
                     }
                  }

                  m_showEndItems = false;
                  m_gameTime.Continue();
               }
            }
         }

         // bullet cancel
         if (!m_bulletCancelUsed)
         {
            // Bullet cancel works once per run and needs bullets on screen, a stocked item and the
            // second-input gesture.
            if (m_bulletManager.BulletCount > 0)
            {
               if (m_touchInput.TouchCount == 2 || m_touchInput.IsMouseRightDown || m_touchInput.IsSpaceDown)
               {
                  // Fires only when the previous frame's count was exactly one. For touch, it
                  // reacts to a second finger joining one already down; two fingers landing
                  // together never trigger it, because the previous count is then 0 and afterwards
                  // 2.
                  if (m_previousTouchCount == 1)
                  {
                     if (m_dataProxy.GetNumOfBulletCancel() > 0)
                     {
                        m_dataProxy.AddBulletCancel(-1);

                        // Each bullet becomes a drop at its position first; ClearBullets must come
                        // after this loop because the loop reads Bullets.
                        for (int i = 0; i < m_bulletManager.BulletCount; i++)
                        {
                           m_dropItemManager.DropItem(m_bulletManager.Bullets[i].Position);
                        }
                        m_bulletManager.ClearBullets();
                        m_bulletCancelUsed = true;
                        DisplayItemInfo("Bullet cancel activated");

                        m_soundManager.PlayEffect("sounds/bullets_canceled");
                     }
                  }
               }
            }
         }

         // Stored after the cancel check, so that check always compares against the previous
         // frame's count.
         m_previousTouchCount = m_touchInput.TouchCount;

         if (m_touchInput.IsMouseRightDown) // for right mouse 
            m_previousTouchCount++;
         if (m_touchInput.IsSpaceDown) // for pc with keyboard
            m_previousTouchCount++;

         // slow down
         if (!m_runnerModeManager.SpeedUp && !m_deferredDeath && m_controlInput.GetDoubleTap() && m_slowDownUsePerRun > 0 && m_dataProxy.GetNumOfSlowDown() > 0)
         {
            m_slowDownUsePerRun--;
            m_dataProxy.AddSlowDown(-1);
            m_slowDown = true;
            m_slowDownTime = m_gameTime.GetLevelTime();
            // Halves the time scale until 2500 of level time have passed; the check below restores
            // 1.0, as does Clear.
            m_gameTime.SetTimeScale(0.5f);
            DisplayItemInfo("Slow down activated");
            m_soundManager.PlayEffect("sounds/time_freeze");
         }

         if (m_slowDown)
         {
            if (m_gameTime.GetLevelTime() - m_slowDownTime > 2500.0f)
            {
               m_slowDown = false;
               m_gameTime.SetTimeScale(1.0f);
            }
         }
      }

      public void OnLevelStart()
      {
         // Rebuilds the list on every level start from the DataProxy counts of all four slots.
         m_availableStartItems.Clear();
         for (int i = 0; i < 4; i++)
         {
            m_onStartItems[i].Count = m_dataProxy.GetNumOfStockItem(m_onStartItems[i].StockItem);
            if (m_onStartItems[i].Count > 0)
            {
               m_availableStartItems.Add(i);
            }
         }

         int numOfAvailableItems = m_availableStartItems.Count;
         if (numOfAvailableItems > 0)
         {
            float gab = 0.02f;
            // Centers the row on m_itemButtonPositionCenter.X, and 0.085, half the 0.17 width,
            // turns left edges into centers. Example: two items give startX = 0.5 - (0.34 + 0.02)
            // * 0.5 = 0.32, so the centers are 0.405 and 0.595.
            float startX = m_itemButtonPositionCenter.X - (numOfAvailableItems * m_itemButtonWidth + (numOfAvailableItems - 1) * gab) * 0.5f;

            for (int i = 0; i < numOfAvailableItems; i++)
            {
               // The button center sits half a button height above the center Y, so the whole row
               // lies above that point.
               m_onStartItems[m_availableStartItems[i]].Position = new Vector2(startX + i * (m_itemButtonWidth + gab) + 0.085f, m_itemButtonPositionCenter.Y - m_itemButtonSize.Y * 0.5f);
               m_onStartItems[m_availableStartItems[i]].Selected = false;
            }

            m_showStartItems = true;
         }

         // Set even when no items are available, so the 5000 window in Update always counts from
         // here.
         m_showStartTime = m_gameTime.GetTotalGameTime();
      }

      private void CreateSurpriseItem()
      {
         // r below 0.33 gives double coins, below 0.67 the item boost, and the rest a flight rush.
         // If a speed-up is already running, that last case falls back to double coins.
         float r = m_random.NextFloat();
         if (r < 0.33f)
         {
            m_doubleCoin = true;
            DisplayItemInfo("Coins count double");
         }
         else if (r < 0.67f)
         {
            m_itemProbabilityBoost = true;
            DisplayItemInfo("More items drop");
         }
         else if (!m_runnerModeManager.SpeedUp)
         {
            m_runnerModeManager.SpeedUpOn(30000.0f, 10.0f);
            DisplayItemInfo("Flight rush 15000m");
            // Hides both flight rush buttons, as choosing one by hand would.
            m_onStartItems[0].Selected = true;
            m_onStartItems[1].Selected = true;
         }
         else
         {
            m_doubleCoin = true;
            DisplayItemInfo("Coins count double");
         }
      }

      public void DisplayItemInfo(string text)
      {
         // Draw shows this text and hides it 2000 of total game time later; a new call replaces
         // the text and restarts the timer.
         m_surpriseText = text;
         m_showSurpriseTextTime = m_gameTime.GetTotalGameTime();
         m_showSurpriseText = true;
      }

      /// <summary>
      /// Returns true when a Deferred item is in stock; the game is then paused, and Update handles
      /// the prompt until it resumes the game.
      /// </summary>
      public bool DisplayPostDieItemSelection()
      {
         // The start buttons are hidden first, whatever the return value.
         m_showStartItems = false;

         if (m_dataProxy.GetNumOfDeferred() > 0)
         {
            m_gameTime.Pause();
            m_showEndItems = true;
            m_showEndTime = m_gameTime.GetTotalGameTime();
            return true;
         }
         return false;
      }

      public void Draw()
      {
         if (m_showStartItems)
         {
            int numOfAvailableItems = m_availableStartItems.Count;
            for (int i = 0; i < numOfAvailableItems; i++)
            {
               if (!m_onStartItems[m_availableStartItems[i]].Selected)
               {
                  // Alpha pulses between 0.7 and 0.9 with level time.
                  m_sceneManager.DrawGameSpriteByWidthCentered(m_onStartItems[m_availableStartItems[i]].Texture, m_onStartItems[m_availableStartItems[i]].Position,
                     m_itemButtonWidth, 0.9f,
                     Color.White * (0.8f + 0.1f * (float)Math.Sin(m_gameTime.GetLevelTime() * 0.01f)));
               }
            }
         }

         if (m_showSurpriseText)
         {
            // The timeout is checked before drawing, so the text is still drawn in the frame it
            // expires.
            if (m_gameTime.GetTotalGameTime() - m_showSurpriseTextTime > 2000.0f)
            {
               m_showSurpriseText = false;
            }

            m_textRenderer.GetActiveFont().Size = BelbedorFont.SizeFromString("L");
            m_textRenderer.DrawTextCentered(m_surpriseText, 0.9f, Color.White);
         }

         // HUD icons stack down from (0.93, 0.07): life shields first, then the bullet cancel icon
         // while it is unused and stocked, then slow-down icons. Each step is the icon height,
         // 0.07 times the screen ratio, plus 0.007.
         float itemSize = 0.07f;
         float itemYGab = itemSize * m_systemInfo.GameScreenRatio() + 0.007f;
         float itemX = 0.93f;
         float itemY = 0.07f;

         for (int i = 0; i < m_lifeShield; i++)
         {
            m_sceneManager.DrawGameSpriteByWidthCentered(m_onStartItems[2].Texture, new Vector2(itemX, itemY), itemSize,
               0.9f, Color.White * 0.8f);
            itemY += itemYGab;
         }

         if (!m_bulletCancelUsed)
         {
            if (m_dataProxy.GetNumOfBulletCancel() > 0)
            {
               m_sceneManager.DrawGameSpriteByWidthCentered(m_bulletCancelTexture, new Vector2(itemX, itemY), itemSize,
                  0.9f, Color.White * 0.8f);
               itemY += itemYGab;
            }
         }

         // Shows the smaller of the uses left this run and the stock; for example, 3 uses and 1 in
         // stock give one icon.
         int slowDownItemCount = Math.Min(m_slowDownUsePerRun, m_dataProxy.GetNumOfSlowDown());
         for (int i = 0; i < slowDownItemCount; i++)
         { 
            m_sceneManager.DrawGameSpriteByWidthCentered(m_slowDownTexture, new Vector2(itemX, itemY), itemSize,
               0.9f, Color.White * 0.7f);
            itemY += itemYGab;
         }

         if (m_showEndItems)
         {
            // The end button pulses with total game time, between 0.6 and 0.8 alpha.
            m_sceneManager.DrawGameSpriteByWidthCentered(m_onEndItems[0].Texture, m_itemButtonPositionCenter, 
               m_itemButtonWidth, 0.9f, 
               Color.White * (0.7f + 0.1f * (float)Math.Sin(m_gameTime.GetTotalGameTime() * 0.01f)));
         }
      }

      /// <summary>
      /// Called when the players run should be terminated.
      /// </summary>
      public void Clear()
      {
         // Leaves the stock counts and m_availableStartItems alone; those are read again from
         // DataProxy in OnLevelStart.
         m_lifeShield = 0;
         m_showStartItems = false;
         m_doubleCoin = false;
         m_itemProbabilityBoost = false;
         m_deferredDeath = false;
         m_showSurpriseText = false;
         m_bulletCancelUsed = false;
         m_slowDown = false;
         // Resets the time scale in case a slow down was still active when the run ended.
         m_gameTime.SetTimeScale(1.0f);
         m_slowDownTime = 0.0f;
         m_slowDownUsePerRun = 3;
         m_showEndItems = false;
         m_showEndTime = 0.0f;
      }
   }
}
