/*
 * Runs the main menu, which shows one game console per game mode side by side. Only the console of
 * the current mode is open, and tapping the closed one animates a swap between the two. Initialize
 * reads layout positions, loads textures, registers sub-states and hooks Facebook and highscore
 * events that call UpdateFacebookWidgets. Update advances the logo frame and the app request badge
 * each tick. Drawing both renders the consoles and moves their open/close state machine forward.
 * ButtonClicked dispatches by button name, and UpdateFacebookWidgets rebuilds the three friend
 * score rows for the stored mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SyveRa;

namespace LorraDor
{
    public class MenuState
        : MenuPageState
    {
        /// <summary>
        /// A console moves Closed → Opening → Open or Open → Closing → Closed. Opening and Closing
        /// end only inside the draw methods, once the animation time is used up, and ButtonClicked
        /// ignores taps on a console in either of these in-between states.
        /// </summary>
        enum ConsoleState { Closed, Open, Closing, Opening }
        /// <summary>
        /// Number of logo frames, loaded as menu/menu_logo_1 to menu/menu_logo_6, and the modulus
        /// of the frame index in Update.
        /// </summary>
        const int m_numOfLogos = 6;
        
        string m_facebookResponse = "NoResponse";
        Color m_fontColor = Color.Black;
        StringBuilder m_highscoreBuilder = new StringBuilder(32);
        /// <summary>
        /// Length of a console swap, in the units of IGameTime.GetTotalGameTime; elapsed time
        /// divided by it gives the 0..1 blend factor, so 250 elapsed yields 0.5.
        /// </summary>
        float m_consoleOpenCloseDuration = 500;
        /// <summary>
        /// This starting value is replaced in Initialize according to the stored game mode.
        /// </summary>
        ConsoleState m_consoleArcadeState = ConsoleState.Open;
        
        /// <summary>
        /// Top and bottom pieces of each console slide between an open and a closed position; bars
        /// and screen keep one position and only change their drawn height.
        /// </summary>
        Vector2 m_consoleTopArcadeOpenPosition;
        Vector2 m_consoleTopArcadeClosedPosition;
        Vector2 m_consoleBottomArcadeOpenPosition;
        Vector2 m_consoleBottomArcadeClosedPosition;
        Vector2 m_consoleBarsArcade;
        Vector2 m_consolePictureArcade;
        BelbedorTexture2D m_consoleTopArcadeTexture;
        BelbedorTexture2D m_consoleBottomArcadeTexture;
        BelbedorTexture2D m_consoleBarsArcadeTexture;
        BelbedorTexture2D m_consolePictureArcadeTexture;
        Vector2 m_consoleTopArcadeSize;
        Vector2 m_consoleBottomArcadeSize;
        Vector2 m_consoleBarsArcadeSize;
        Vector2 m_consolePictureArcadeSize;

        Vector2 m_consoleTopCasualOpenPosition;
        Vector2 m_consoleTopCasualClosedPosition;
        Vector2 m_consoleBottomCasualOpenPosition;
        Vector2 m_consoleBottomCasualClosedPosition;
        Vector2 m_consoleBarsCasual;
        Vector2 m_consolePictureCasual;
        BelbedorTexture2D m_consoleTopCasualTexture;
        BelbedorTexture2D m_consoleBottomCasualTexture;
        BelbedorTexture2D m_consoleBarsCasualTexture;
        BelbedorTexture2D m_consolePictureCasualTexture;
        Vector2 m_consoleTopCasualSize;
        Vector2 m_consoleBottomCasualSize;
        Vector2 m_consoleBarsCasualSize;
        Vector2 m_consolePictureCasualSize;

        /// <summary>
        /// Time each logo frame stays up; six frames make a full cycle of about 400 time units.
        /// </summary>
        float m_logoFlickerInterval = 66.666f;
        /// <summary>
        /// Shared start time for both consoles' animations, set when a swap begins, so the opening
        /// and the closing console finish in the same frame.
        /// </summary>
        float m_consoleTimerStart;
        ConsoleState m_consoleCasualState;
        BelbedorTexture2D[] m_logoTextures;
        /// <summary>
        /// The "logo" widget whose texture Update replaces every tick.
        /// </summary>
        SIPicture m_logoPicture;

        LayoutProfile m_layout;

        #region injected
        /// <summary>
        /// Public setters let the injector fill these properties, while getters stay private or
        /// protected; all must be set before Initialize, which uses them at once.
        /// </summary>
        [Inject]
        public IGameStateManager m_stateManager { private get; set; }

        [Inject]
        public LevelState m_levelState { private get; set; }

        [Inject]
        public RunnerState m_runnerState { private get; set; }

        [Inject]
        public FacebookManager m_facebookManager { private get; set; }

        [Inject]
        public ITextRenderer m_textRenderer { private get; set; }

        [Inject]
        public IGameTime m_gameTime { private get; set; }

        [Inject]
        public LeaderboardState m_leaderboardState { private get; set; }

        [Inject]
        public ApprequestDialog m_apprequestDialog { private get; set; }

        [Inject]
        public PlayArcadeState m_playArcadeState { private get; set; }

        [Inject]
        public DataProxy m_dataProxy { private get; set; }

        [Inject]
        public ApprequestManager m_apprequestManager { private get; set; }

        [Inject]
        public HighscoreManager m_highscoreManager { protected get; set; }

        [Inject]
        public IGameStateManager m_gameStateManager { protected get; set; }

        [Inject]
        public ISysIndependent m_sysIndependent { protected get; set; }

        [Inject]
        public TimedMessage m_timedMessage { protected get; set; }

        [Inject]
        public OptionsState m_optionsState { protected get; set; }

        [Inject]
        public ISoundManager m_soundManager { protected get; set; }

        [Inject]
        public ISongManager m_songManager { protected get; set; }
        #endregion

        public override void Initialize()
        {
            base.Initialize();


            // The stored mode decides which console starts open and the other starts closed, so
            // exactly one console is open after startup.
            if (m_dataProxy.GetGametMode() == GameMode.Arcade)
            {
                m_consoleArcadeState = ConsoleState.Open;
                m_consoleCasualState = ConsoleState.Closed;
            }
            else
            {
                m_consoleArcadeState = ConsoleState.Closed;
                m_consoleCasualState = ConsoleState.Open;
            }

            m_layout = m_contentLoader.LayoutProfile;

            //Store the render state settings the console
            LayoutPage constructOpen = m_layout.GetPage("menu_construct_open");
            // Both layout pages describe the same console pieces, open and closed; only positions
            // are read from the closed page, while textures and sizes always come from the open
            // page.
            LayoutPage constructClosed = m_layout.GetPage("menu_construct_closed");
            
            m_consoleTopArcadeOpenPosition = constructOpen.GetPicture("arcade_top").Position;
            m_consoleTopArcadeClosedPosition = constructClosed.GetPicture("arcade_top").Position;
            
            m_consoleBottomArcadeOpenPosition = constructOpen.GetPicture("arcade_bottom").Position;
            m_consoleBottomArcadeClosedPosition = constructClosed.GetPicture("arcade_bottom").Position;

            m_consoleBarsArcade = constructOpen.GetPicture("arcade_bars").Position;
            m_consolePictureArcade = constructOpen.GetPicture("arcade_screen").Position;

            // Texture names come from the layout picture entries and are loaded from the "gui"
            // group.
            m_consoleTopArcadeTexture = m_contentLoader.LoadBelbedorTexture2D(constructOpen.GetPicture("arcade_top").Texture, "gui");
            m_consoleBottomArcadeTexture = m_contentLoader.LoadBelbedorTexture2D(constructOpen.GetPicture("arcade_bottom").Texture, "gui");
            m_consoleBarsArcadeTexture = m_contentLoader.LoadBelbedorTexture2D(constructOpen.GetPicture("arcade_bars").Texture, "gui");
            m_consolePictureArcadeTexture = m_contentLoader.LoadBelbedorTexture2D(constructOpen.GetPicture("arcade_screen").Texture, "gui");

            // Animate the anime preview pictures
            m_consolePictureArcadeTexture.SetAnimated(m_gameTime, 10.0f);
            // Each screen becomes an animated texture cycling through its layout texture plus
            // three extra screenshots; the arcade screen passes rate 10 and the casual screen 15
            // to SetAnimated along with the game clock.
            m_consolePictureArcadeTexture.GuiMode = true;
            m_consolePictureArcadeTexture.AddAnimationTexture(m_contentLoader.LoadBelbedorTexture2D("mainmenu/menu_screenshot_1_2", "gui"));
            m_consolePictureArcadeTexture.AddAnimationTexture(m_contentLoader.LoadBelbedorTexture2D("mainmenu/menu_screenshot_1_3", "gui"));
            m_consolePictureArcadeTexture.AddAnimationTexture(m_contentLoader.LoadBelbedorTexture2D("mainmenu/menu_screenshot_1_4", "gui"));


            // Sizes stay in GUI canvas units and are turned into pixels in the draw methods by
            // multiplying with GuiScreenSize.
            m_consoleTopArcadeSize = constructOpen.GetPicture("arcade_top").Size;
            m_consoleBottomArcadeSize = constructOpen.GetPicture("arcade_bottom").Size;
            m_consoleBarsArcadeSize = constructOpen.GetPicture("arcade_bars").Size;
            m_consolePictureArcadeSize = constructOpen.GetPicture("arcade_screen").Size;




            //Store the render state settings the console
            m_consoleTopCasualOpenPosition = constructOpen.GetPicture("casual_top").Position;
            m_consoleTopCasualClosedPosition = constructClosed.GetPicture("casual_top").Position;

            m_consoleBottomCasualOpenPosition = constructOpen.GetPicture("casual_bottom").Position;
            m_consoleBottomCasualClosedPosition = constructClosed.GetPicture("casual_bottom").Position;

            m_consoleBarsCasual = constructOpen.GetPicture("casual_bars").Position;
            m_consolePictureCasual = constructOpen.GetPicture("casual_screen").Position;

            m_consoleTopCasualTexture = m_contentLoader.LoadBelbedorTexture2D(constructOpen.GetPicture("casual_top").Texture, "gui");
            m_consoleBottomCasualTexture = m_contentLoader.LoadBelbedorTexture2D(constructOpen.GetPicture("casual_bottom").Texture, "gui");
            m_consoleBarsCasualTexture = m_contentLoader.LoadBelbedorTexture2D(constructOpen.GetPicture("casual_bars").Texture, "gui");
            m_consolePictureCasualTexture = m_contentLoader.LoadBelbedorTexture2D(constructOpen.GetPicture("casual_screen").Texture, "gui");

            m_consolePictureCasualTexture.SetAnimated(m_gameTime, 15.0f);
            m_consolePictureCasualTexture.GuiMode = true;
            m_consolePictureCasualTexture.AddAnimationTexture(m_contentLoader.LoadBelbedorTexture2D("mainmenu/menu_screenshot_2_2", "gui"));
            m_consolePictureCasualTexture.AddAnimationTexture(m_contentLoader.LoadBelbedorTexture2D("mainmenu/menu_screenshot_2_3", "gui"));
            m_consolePictureCasualTexture.AddAnimationTexture(m_contentLoader.LoadBelbedorTexture2D("mainmenu/menu_screenshot_2_4", "gui"));



            m_consoleTopCasualSize = constructOpen.GetPicture("casual_top").Size;
            m_consoleBottomCasualSize = constructOpen.GetPicture("casual_bottom").Size;
            m_consoleBarsCasualSize = constructOpen.GetPicture("casual_bars").Size;
            m_consolePictureCasualSize = constructOpen.GetPicture("casual_screen").Size;
            
            // Load logo animations
            m_logoTextures = new BelbedorTexture2D[m_numOfLogos];
            // Slot i holds menu_logo_(i+1), so slot 0 is menu_logo_1 and slot 5 is menu_logo_6.
            for(int i = 0; i < m_numOfLogos; i++)
            {
                m_logoTextures[i] = m_contentLoader.LoadBelbedorTexture2D("menu/menu_logo_" + (i + 1).ToString(), "gui");
            }
            // The widget registered as "logo" must be an SIPicture, or this cast throws.
            m_logoPicture = (SIPicture)m_widgets["logo"];


            // Enable modal dialog background rendering
            EnableDialogBackground();


            // Each sub-state is initialized with this menu as its parent before being added;
            // ButtonClicked later selects them by name through SetSubState.
            m_leaderboardState.Initialize(this);
            AddSubState(m_leaderboardState);

            m_apprequestDialog.Initialize(this);
            this.AddSubState(m_apprequestDialog);

            m_playArcadeState.Initialize(this);
            this.AddSubState(m_playArcadeState);


            
            m_optionsState.Initialize(this);
            AddSubState(m_optionsState);
            
            // The level and runner states are only initialized here, not added as sub-states; the
            // runner state is pushed on the state manager when the casual console is played.
            m_levelState.Initialize();

            m_runnerState.Initialize();
            // Needs to happen at startup to update labels correctly
            UpdateFacebookWidgets();
            
            if (m_facebookManager.FBConnectionState == FBConnectionState.CONNECTED)
            {
                UpdateFacebookWidgets();
            }
            
            // Later connection changes refresh the rows only on reaching CONNECTED; other
            // transitions leave the rows as they were until something else calls
            // UpdateFacebookWidgets.
            m_facebookManager.ConnectionStateChange += delegate(object sender, EventArgs args)
                {
                    if ( m_facebookManager.FBConnectionState == FBConnectionState.CONNECTED )
                    {
                        UpdateFacebookWidgets();
                    }
                };

            // Friend scores arrive per mode, and each arrival refreshes the rows only when it
            // matches the stored mode, so a late reply for the other console does not replace the
            // shown rows.
            m_highscoreManager.FriendsHighscoreArcadeReceived += 
                delegate()
                {
                    if ( m_dataProxy.GetGametMode() == GameMode.Arcade)
                    {
                        UpdateFacebookWidgets();
                    }
                };

            m_highscoreManager.FriendsHighscoreCasualReceived +=
                delegate()
                {
                    if (m_dataProxy.GetGametMode() == GameMode.Casual)
                    {
                        UpdateFacebookWidgets();
                    }
                };

            m_apprequestManager.Initialize();

            // Update facebook manager continously so that we don't reconnect if
            // leaderboards are hidden
            m_gameStateManager.OnUpdate += m_facebookManager.Update;
            
            // Disable GameCenter
            ((SIPicture)m_buttons["button_gamecenter"]).Enable = false;

            // Initialize TimedMessage
            m_timedMessage.Initialize();
            // Position and size are screen fractions, centring a box 80% wide and 30% high;
            // DisplayDuration uses the same time units as the other timings here.
            m_timedMessage.Position = new Vector2(0.5f, 0.5f);
            m_timedMessage.Size = new Vector2(0.8f, 0.3f);
            m_timedMessage.DisplayDuration = 2000;
            m_timedMessage.Font = "defaultFont";
            m_timedMessage.FontSize = "L";

            // Make content and ipad2 buttons invisible, as they aren't ready yet
            ((SIPicture)m_buttons["button_level_2"]).Enable = false;
            ((SIPicture)m_buttons["button_level_3"]).Enable = false;
            ((SIPicture)m_buttons["button_reset"]).Enable = false;

            // The bonus handler is subscribed only while the stored flag says the first Facebook
            // login has not yet happened.
            if (m_dataProxy.GetFirstFacebookLogin())
                m_facebookManager.ConnectionStateChange += FirstTimeFacebookConnect;
        }

        /// <summary>
        /// Grants the one-time login bonus on the first CONNECTED notification. It unsubscribes
        /// itself, rechecks the flag, clears it, adds 2000 coins, plays the coin sound and shows
        /// the message. Any other connection state leaves the subscription in place, so the handler
        /// keeps waiting for a later connect.
        /// </summary>
        public void FirstTimeFacebookConnect(object sender, EventArgs args)
        {
            if (m_facebookManager.FBConnectionState == FBConnectionState.CONNECTED)
            {
                // Unsubscribing before anything else keeps further connection changes from
                // reaching this handler.
                m_facebookManager.ConnectionStateChange -= FirstTimeFacebookConnect;
                if (m_dataProxy.GetFirstFacebookLogin())
                {
                    m_dataProxy.DoneFirstFacebookLogin();
                    m_dataProxy.AddCoins(2000);
                    m_soundManager.PlayEffect("sounds/item_coin");
                    m_gameStateManager.DisplayMessage(m_timedMessage, "You earned 2000 coins for your first time Facebook logging!");
                }
            }
        }

        public override void Update()
        {
            base.Update();

            if (m_facebookManager.FBConnectionState == FBConnectionState.CONNECTED)
            {
                m_facebookResponse = m_facebookManager.UserName + " has " + m_facebookManager.Friends.Count + " friends";
            }

            // Logo frame from total time: at 1000, 1000 / 66.666 ≈ 15.0002 truncates to 15, and 15
            // % 6 = 3, so slot 3 (menu_logo_4) is shown.
            int logoIndex = (int)(m_gameTime.GetTotalGameTime() / m_logoFlickerInterval) % m_numOfLogos;
                    m_logoPicture.Texture = m_logoTextures[logoIndex];

            // The request badge is shown only while app requests are pending and carries their
            // count; at zero it is hidden.
            if (m_facebookManager.Apprequests.Count > 0)
            {
                ((SIPicture)m_buttons["request_counter"]).Enable = true;
                m_buttons["request_counter"].Label = m_facebookManager.Apprequests.Count.ToString();

            }
            else
            {
                ((SIPicture)m_buttons["request_counter"]).Enable = false;
            }

        }

        /// <summary>
        /// Everything the menu draws sits between StartBatch("gui") and EndBatch, and the timed
        /// message comes after base.Draw so it lands on top of the menu.
        /// </summary>
        public override void Draw()
        {
            m_sceneManager.StartBatch("gui");
            
            base.Draw();
            
            // TimedMessage is drawn within GuiSpriteSheet/OpaqueSpriteSheet
            // 2D-rendering.
            m_timedMessage.Draw();
            
            m_sceneManager.EndBatch();
        }

        /// <summary>
        /// Arcade is drawn before casual, so casual pieces cover arcade pieces wherever they
        /// overlap.
        /// </summary>
        public override void DrawWidgets()
        {
            DrawArcadeConsole();
            DrawCasualConsole();
        }

        /// <summary>
        /// Draws the arcade console and also advances its state. In Opening or Closing it derives
        /// the blend factor from m_consoleTimerStart and switches to Open or Closed once the factor
        /// reaches 1. The switch happens only while this method runs. Screen and bars are drawn
        /// first and the top and bottom pieces last, so the pieces cover their edges.
        /// </summary>
        void DrawArcadeConsole()
        {
            Vector2 topPosition = Vector2.Zero;
            Vector2 bottomPosition = Vector2.Zero;
            // Screen and bars show 70% of their height when open and 20% when closed;
            // currentScreenHeight is that fraction and scales both destination and source heights.
            float maxScreenHeight = 0.7f;
            float minScreenHeight = 0.2f;

            float currentScreenHeight = maxScreenHeight;

            switch (m_consoleArcadeState)
            {
                case ConsoleState.Open:
                    topPosition = m_consoleTopArcadeOpenPosition;
                    bottomPosition = m_consoleBottomArcadeOpenPosition;
                    break;
                case ConsoleState.Closed:
                    topPosition = m_consoleTopArcadeClosedPosition;
                    bottomPosition = m_consoleBottomArcadeClosedPosition;
                    currentScreenHeight = minScreenHeight;
                    break;
                case ConsoleState.Opening:
                    {
                        // At 250 time units after the start the factor is 0.5, and Vector2.Lerp
                        // puts the top and bottom pieces midway between their closed and open
                        // positions; the height fraction moves from minScreenHeight toward
                        // maxScreenHeight by the same factor.
                        float interpol = (m_gameTime.GetTotalGameTime() - m_consoleTimerStart) / m_consoleOpenCloseDuration;
                        if (interpol >= 1)
                        {
                            m_consoleArcadeState = ConsoleState.Open;
                            topPosition = m_consoleTopArcadeOpenPosition;
                            bottomPosition = m_consoleBottomArcadeOpenPosition;
                            currentScreenHeight = maxScreenHeight;
                        }
                        else
                        {
                            topPosition = Vector2.Lerp(m_consoleTopArcadeClosedPosition, m_consoleTopArcadeOpenPosition, interpol);
                            bottomPosition = Vector2.Lerp(m_consoleBottomArcadeClosedPosition, m_consoleBottomArcadeOpenPosition, interpol);
                            currentScreenHeight = Extensions.Lerp(interpol, minScreenHeight, maxScreenHeight);
                        }
                        break;
                    }
                case ConsoleState.Closing:
                    {
                        // Closing runs the same blend with the ends swapped, from open toward
                        // closed.
                        float interpol = (m_gameTime.GetTotalGameTime() - m_consoleTimerStart) / m_consoleOpenCloseDuration;
                        if (interpol >= 1)
                        {
                            m_consoleArcadeState = ConsoleState.Closed;
                            topPosition = m_consoleTopArcadeClosedPosition;
                            bottomPosition = m_consoleBottomArcadeClosedPosition;
                            currentScreenHeight = minScreenHeight;
                        }
                        else
                        {
                            topPosition = Vector2.Lerp(m_consoleTopArcadeOpenPosition, m_consoleTopArcadeClosedPosition, interpol);
                            bottomPosition = Vector2.Lerp(m_consoleBottomArcadeOpenPosition, m_consoleBottomArcadeClosedPosition, interpol);
                            currentScreenHeight = Extensions.Lerp(interpol, maxScreenHeight, minScreenHeight);
                        }
                        break;
                    }
            }

            // The converted canvas position is the centre. The size keeps full width but scales
            // height by currentScreenHeight, and the rectangle is shifted by half its size with
            // +0.5 rounding, so the strip shrinks around its centre.
            Vector2 picturePosition = m_systemInfo.GuiCanvasToScreen(m_consolePictureArcade);
            Vector2 pictureSize = new Vector2(m_consolePictureArcadeSize.X, m_consolePictureArcadeSize.Y * currentScreenHeight);
            pictureSize *= m_systemInfo.GuiScreenSize;
            Vector2 halfPictureSize = 0.5f * pictureSize;
            Rectangle pictureRectangle = new Rectangle((int)(picturePosition.X - halfPictureSize.X + 0.5f),
                                                        (int)(picturePosition.Y - halfPictureSize.Y + 0.5f),
                                                        (int)(pictureSize.X + 0.5f),
                                                        (int)(pictureSize.Y + 0.5f) );
            // Rectangle is a struct, so this local copy is cropped without changing the texture's
            // own source rectangle.
            Rectangle pictureSourceRectangle = m_consolePictureArcadeTexture.SourceRectangle;
            // The source is cut to the middle band of the same fraction. With height 100 and
            // fraction 0.2, the offset is (int)(100 × 0.8 × 0.5) = 40 and the height 20, so rows
            // 40 to 59 fill the shrunken destination.
            int pictureOffset = (int)(pictureSourceRectangle.Height * (1 - currentScreenHeight) * 0.5f);
            pictureSourceRectangle.Height = (int)(pictureSourceRectangle.Height * currentScreenHeight);
            pictureSourceRectangle.Y += pictureOffset;
            m_sceneManager.GetSpriteBatch().Draw(m_consolePictureArcadeTexture, pictureRectangle, pictureSourceRectangle, Color.White);

            Vector2 barPosition = m_systemInfo.GuiCanvasToScreen(m_consoleBarsArcade);
            Vector2 barSize = new Vector2(m_consoleBarsArcadeSize.X, m_consoleBarsArcadeSize.Y * currentScreenHeight);
            barSize *= m_systemInfo.GuiScreenSize;
            halfPictureSize = 0.5f * barSize;
            Rectangle barRectangle = new Rectangle((int)(barPosition.X - halfPictureSize.X + 0.5f),
                                                        (int)(barPosition.Y - halfPictureSize.Y + 0.5f),
                                                        (int)(barSize.X + 0.5f),
                                                        (int)(barSize.Y + 0.5f));
            Rectangle barSourceRectangle = m_consoleBarsArcadeTexture.SourceRectangle;
            // The bars crop rounds the offset and removes it from both ends. Height 100 at
            // fraction 0.7 gives (int)(15 + 0.5) = 15, so Y moves by 15 and height becomes 70.
            pictureOffset = (int)(barSourceRectangle.Height * (1 - currentScreenHeight) * 0.5f + 0.5f);
            barSourceRectangle.Y += pictureOffset;
            barSourceRectangle.Height -= 2 * pictureOffset;
            m_sceneManager.GetSpriteBatch().Draw(m_consoleBarsArcadeTexture, barRectangle, barSourceRectangle, Color.White);

            // Top and bottom pieces are drawn centred on the animated positions at their layout
            // width; they are the only pieces that move.
            m_sceneManager.DrawGuiSpriteByWidthCentered(m_consoleTopArcadeTexture, topPosition, m_consoleTopArcadeSize.X);
            m_sceneManager.DrawGuiSpriteByWidthCentered(m_consoleBottomArcadeTexture, bottomPosition, m_consoleBottomArcadeSize.X);
        }

        /// <summary>
        /// Same state machine and drawing as DrawArcadeConsole, applied to the casual fields;
        /// sharing m_consoleTimerStart with the arcade console makes both animations end together.
        /// </summary>
        void DrawCasualConsole()
        {
            Vector2 topPosition = Vector2.Zero;
            Vector2 bottomPosition = Vector2.Zero;
            float maxScreenHeight = 0.7f;
            float minScreenHeight = 0.2f;
            var currentScreenHeight = maxScreenHeight;
            switch (m_consoleCasualState)
            {
                case ConsoleState.Open:
                    topPosition = m_consoleTopCasualOpenPosition;
                    bottomPosition = m_consoleBottomCasualOpenPosition;
                    break;
                case ConsoleState.Closed:
                    topPosition = m_consoleTopCasualClosedPosition;
                    bottomPosition = m_consoleBottomCasualClosedPosition;
                    currentScreenHeight = minScreenHeight;
                    break;
                case ConsoleState.Opening:
                    {
                        var interpol = (m_gameTime.GetTotalGameTime() - m_consoleTimerStart) / m_consoleOpenCloseDuration;
                        if (interpol >= 1)
                        {
                            m_consoleCasualState = ConsoleState.Open;
                            topPosition = m_consoleTopCasualOpenPosition;
                            bottomPosition = m_consoleBottomCasualOpenPosition;
                            currentScreenHeight = maxScreenHeight;
                        }
                        else
                        {
                            topPosition = Vector2.Lerp(m_consoleTopCasualClosedPosition, m_consoleTopCasualOpenPosition, interpol);
                            bottomPosition = Vector2.Lerp(m_consoleBottomCasualClosedPosition, m_consoleBottomCasualOpenPosition, interpol);
                            currentScreenHeight = Extensions.Lerp(interpol, minScreenHeight, maxScreenHeight);
                        }
                        break;
                    }
                case ConsoleState.Closing:
                    {
                        var interpol = (m_gameTime.GetTotalGameTime() - m_consoleTimerStart) / m_consoleOpenCloseDuration;
                        if (interpol >= 1)
                        {
                            m_consoleCasualState = ConsoleState.Closed;
                            topPosition = m_consoleTopCasualClosedPosition;
                            bottomPosition = m_consoleBottomCasualClosedPosition;
                            currentScreenHeight = minScreenHeight;
                        }
                        else
                        {
                            topPosition = Vector2.Lerp(m_consoleTopCasualOpenPosition, m_consoleTopCasualClosedPosition, interpol);
                            bottomPosition = Vector2.Lerp(m_consoleBottomCasualOpenPosition, m_consoleBottomCasualClosedPosition, interpol);
                            currentScreenHeight = Extensions.Lerp(interpol, maxScreenHeight, minScreenHeight);
                        }
                        break;
                    }
            }

            Vector2 picturePosition = m_systemInfo.GuiCanvasToScreen(m_consolePictureCasual);
            Vector2 pictureSize = new Vector2(m_consolePictureCasualSize.X, m_consolePictureCasualSize.Y * currentScreenHeight);
            pictureSize *= m_systemInfo.GuiScreenSize;
            Vector2 halfPictureSize = 0.5f * pictureSize;
            Rectangle pictureRectangle = new Rectangle((int)(picturePosition.X - halfPictureSize.X + 0.5f),
                                                        (int)(picturePosition.Y - halfPictureSize.Y + 0.5f),
                                                        (int)(pictureSize.X + 0.5f),
                                                        (int)(pictureSize.Y + 0.5f));
            Rectangle pictureSourceRectangle = m_consolePictureCasualTexture.SourceRectangle;
            int pictureOffset = (int)(pictureSourceRectangle.Height * (1 - currentScreenHeight) * 0.5f);
            pictureSourceRectangle.Height = (int)(pictureSourceRectangle.Height * currentScreenHeight);
            pictureSourceRectangle.Y += pictureOffset;
            m_sceneManager.GetSpriteBatch().Draw(m_consolePictureCasualTexture, pictureRectangle, pictureSourceRectangle, Color.White);

            Vector2 barPosition = m_systemInfo.GuiCanvasToScreen(m_consoleBarsCasual);
            Vector2 barSize = new Vector2(m_consoleBarsCasualSize.X, m_consoleBarsCasualSize.Y * currentScreenHeight);
            barSize *= m_systemInfo.GuiScreenSize;
            halfPictureSize = 0.5f * barSize;
            Rectangle barRectangle = new Rectangle((int)(barPosition.X - halfPictureSize.X + 0.5f),
                                                        (int)(barPosition.Y - halfPictureSize.Y + 0.5f),
                                                        (int)(barSize.X + 0.5f),
                                                        (int)(barSize.Y + 0.5f));
            Rectangle barSourceRectangle = m_consoleBarsCasualTexture.SourceRectangle;
            pictureOffset = (int)(barSourceRectangle.Height * (1 - currentScreenHeight) * 0.5f + 0.5f);
            barSourceRectangle.Y += pictureOffset;
            barSourceRectangle.Height -= 2 * pictureOffset;
            m_sceneManager.GetSpriteBatch().Draw(m_consoleBarsCasualTexture, barRectangle, barSourceRectangle, Color.White);

            m_sceneManager.DrawGuiSpriteByWidthCentered(m_consoleTopCasualTexture, topPosition, m_consoleTopCasualSize.X);
            m_sceneManager.DrawGuiSpriteByWidthCentered(m_consoleBottomCasualTexture, bottomPosition, m_consoleBottomCasualSize.X);
        }
        
        public override void BackButtonAction()
        {
            // Close game
            Active = false;
        }

        /// <summary>
        /// Dispatches on the button name. The send_credit and button_message checks use Contains,
        /// so they match any button whose name includes that text, such as the numbered credit
        /// buttons.
        /// </summary>
        public override void ButtonClicked(string buttonName)
        {
            if (buttonName == "screen_arcade")
            {

                // An open arcade console opens the play arcade sub-state and a closed one starts
                // the swap; while Opening or Closing neither branch matches, so the tap does
                // nothing.
                if (m_consoleArcadeState == ConsoleState.Open)
                {
                    StatisticsTracker.LogEvent("PlayArcadeButtonPressed");
                    SetSubState("PlayArcade");
                }
                else if (m_consoleArcadeState == ConsoleState.Closed)
                {
                    m_soundManager.RegisterEffect("sounds/open_console_mono", 1);
                    m_soundManager.PlayEffect("sounds/open_console_mono");

                    // The mode is stored before UpdateFacebookWidgets and the highscore request,
                    // so both work on the newly chosen mode.
                    m_dataProxy.SetGameMode(GameMode.Arcade);

                    // Setting the shared start time and both states together makes the arcade
                    // console open while the casual one closes over the same interval.
                    m_consoleTimerStart = m_gameTime.GetTotalGameTime();
                    m_consoleArcadeState = ConsoleState.Opening;
                    m_consoleCasualState = ConsoleState.Closing;
                    UpdateFacebookWidgets();
                    
                    m_highscoreManager.RequestFriendsHighscore(GameMode.Arcade);
                }
            }
            else if (buttonName == "screen_casual")
            {
                // Open casual console starts a run, closed one starts the swap toward casual; taps
                // during the animation are ignored here too.
                if (m_consoleCasualState == ConsoleState.Open)
                {
                    StatisticsTracker.LogEvent("PlaySurvivalButtonPressed");
                    // The level load is triggered before the runner state is added to the state
                    // manager.
                    m_runnerState.TriggerLoadLevel();
                    m_stateManager.AddState(m_runnerState);
                }
                else if (m_consoleCasualState == ConsoleState.Closed)
                {
                    m_soundManager.RegisterEffect("sounds/open_console_mono", 1);
                    m_soundManager.PlayEffect("sounds/open_console_mono");

                    m_dataProxy.SetGameMode(GameMode.Casual);

                    m_consoleTimerStart = m_gameTime.GetTotalGameTime();
                    m_consoleArcadeState = ConsoleState.Closing;
                    m_consoleCasualState = ConsoleState.Opening;
                    UpdateFacebookWidgets();

                    m_highscoreManager.RequestFriendsHighscore(GameMode.Casual);

                    // Only the casual swap also asks for user info, and only while the Facebook
                    // manager reports Ready.
                    if (m_facebookManager.Ready)
                    {
                        m_facebookManager.RequestUserInfo();
                    }
                }
            }
            else if (buttonName == "button_settings")
            {
                StatisticsTracker.LogEvent("MenuOptionsButtonPressed");
                SetSubState("Options");
            }
            else if (buttonName == "button_gamecenter")
            {
                // This branch only logs the event; the button itself is disabled in Initialize.
                StatisticsTracker.LogEvent("MenuGameCenterButtonPressed");
            }

            else if (buttonName == "button_facebook")
            {
                // The Facebook button only starts a connect from NOT_CONNECTED. While a connection
                // is already in progress, taps do nothing.
                if (!m_sysIndependent.IsInternetConnected())
                {
                    m_timedMessage.Display("No Internet Connection!");
                }
                else if (m_facebookManager.FBConnectionState == FBConnectionState.NOT_CONNECTED)
                {
                    m_facebookManager.Connect();
                }

            }
            else if (buttonName == "button_leaderboards")
            {
                StatisticsTracker.LogEvent("MenuLeaderboardButtonPressed");
                // Leaderboards open only with an internet connection; otherwise the timed message
                // reports the missing connection.
                if (!m_sysIndependent.IsInternetConnected())
                {
                    m_timedMessage.Display("No Internet Connection!");
                }
                else
                {
                    SetSubState("Leaderboards");
                }
            }
            
            else if ( buttonName.Contains("send_credit") )
            {
                if (!m_sysIndependent.IsInternetConnected())
                {
                    m_timedMessage.Display("No Internet Connection!");
                }
                else
                {
                    // The row digit is the last character of the button name, so send_credit_2
                    // reads the friend name from name_2; this holds only for single-digit row
                    // numbers.
                    string target = ((TextPanel)m_widgets["name_" + buttonName[buttonName.Length - 1]]).Text;
                    m_apprequestManager.SendUserRequestItem(target, "credit_send_request");
                }
            }
            else if (buttonName.Contains("button_message"))
            {
                StatisticsTracker.LogEvent("MenuMessageButtonPressed");
                // Facebook readiness is checked before connectivity, so without a login the user
                // sees the login message even when offline.
                if (!m_facebookManager.Ready)
                {
                    m_timedMessage.Display("Facebook login required!");
                }
                else if (!m_sysIndependent.IsInternetConnected())
                {
                    m_timedMessage.Display("No Internet Connection!");
                }
                else
                {
                    // if messages is bigger than 0, open the message dialog
                    if (m_facebookManager.Apprequests.Count > 0)
                    {
                        SetSubState("Apprequest");
                    }
                    else
                    {
                        // With no pending requests the button invites friends to send credit
                        // instead of opening the request dialog.
                        m_apprequestManager.InviteFriendsSendCredit();
                    }
                }
            }
        } // ButtonClicked

        /// <summary>
        /// Loads the ambience track, sets it to loop and plays it; OnContinue repeats the same
        /// three calls.
        /// </summary>
        public override void OnStart()
        {
            m_songManager.Load("songs/song_ambience");
            m_songManager.SetLoop(true);
            m_songManager.Play();
        }

        public override void OnContinue()
        {
            // Besides restarting the ambience track, it refreshes the friend rows each time the
            // menu continues.
            base.OnContinue();
            m_songManager.Load("songs/song_ambience");
            m_songManager.SetLoop(true);
            m_songManager.Play();

            UpdateFacebookWidgets();
        }

        /// <summary>
        /// Ending the menu stops the track, while deactivation only pauses it and activation
        /// resumes it.
        /// </summary>
        public override void OnEnd()
        {
            base.OnEnd();
            m_songManager.Stop();
        }

        public override void OnActivated(object sender, EventArgs args)
        {
            base.OnActivated(sender, args);
            m_songManager.Resume();
        }

        public override void OnDeactivated(object sender, EventArgs args)
        {
            base.OnDeactivated(sender, args);
            m_songManager.Pause();
        }

        /// <summary>
        /// Rebuilds the friend rows for the stored game mode. It first shows or hides every row,
        /// hides the credit-sent markers and toggles the login prompt. When logged in, it fills up
        /// to three rows from the friends' highscores, with row 3 giving the player's own rank when
        /// they are not in the first two rows. It runs at startup, on connection and score events,
        /// on mode swaps and on continue.
        /// </summary>
        public void UpdateFacebookWidgets()
        {
            bool facebookLoggedIn = false;
            GameMode mode = m_dataProxy.GetGametMode();
            // Any state other than NOT_CONNECTED counts as logged in, so the rows appear while a
            // connection is still being set up.
            facebookLoggedIn = (m_facebookManager.FBConnectionState != FBConnectionState.NOT_CONNECTED);

            // Rows are enabled as a block here; the later lines hide or override single parts, so
            // they decide the final visibility.
            m_widgets["index_1"].Enable = facebookLoggedIn;
            m_widgets["index_2"].Enable = facebookLoggedIn;
            m_widgets["index_3"].Enable = facebookLoggedIn;

            m_widgets["name_1"].Enable = facebookLoggedIn;
            m_widgets["score_1"].Enable = facebookLoggedIn;
            m_widgets["name_2"].Enable = facebookLoggedIn;
            m_widgets["score_2"].Enable = facebookLoggedIn;
            m_widgets["name_3"].Enable = facebookLoggedIn;
            m_widgets["score_3"].Enable = facebookLoggedIn;

            ((SIPicture)m_buttons["send_credit_1"]).Enable = facebookLoggedIn;
            ((SIPicture)m_buttons["send_credit_2"]).Enable = facebookLoggedIn;
            ((SIPicture)m_buttons["send_credit_3"]).Enable = facebookLoggedIn;

            // Credit-sent markers start hidden and are shown below only for rows whose friend
            // cannot receive credit yet.
            m_widgets["send_credit_done_1"].Enable = false;
            m_widgets["send_credit_done_2"].Enable = false;
            m_widgets["send_credit_done_3"].Enable = false;

            
            m_widgets["facebook_login"].Enable = !facebookLoggedIn;
            // The prompt mentions the 2000-coin bonus only while the first-login flag is still
            // set, the same flag FirstTimeFacebookConnect clears.
            if (m_dataProxy.GetFirstFacebookLogin())
                ((TextPanel)m_widgets["facebook_login"]).Text = "Login to Facebook for Leaderboards.\nGet 2000 Free Coins!";
            else
                ((TextPanel)m_widgets["facebook_login"]).Text = "Login to Facebook for Leaderboards.";

            ((SIPicture)m_buttons["button_facebook"]).Enable = !facebookLoggedIn;

            if (facebookLoggedIn)
            {
                // Find highest highscore FB player
                // Get all friends
                var bestFriends = new Dictionary<string, long>();
                // bestFriends keeps each name once, with its score for the current mode; a later
                // entry whose name is already present is skipped, so the first occurrence wins.
                var friendsHighscore = m_highscoreManager.GetFriendsHighscore(mode);

                // The collection is read under a lock on itself, so enumeration never overlaps
                // other code holding that same lock.
                lock (friendsHighscore)
                {
                    foreach (var friend in friendsHighscore )
                    {
                        if (!bestFriends.ContainsKey(friend.fbName))
                        {
                            // Select arcade or casual
                            if (mode == GameMode.Arcade)
                            {
                                bestFriends.Add(friend.fbName, friend.ScoreArcade);
                            }

                            else
                            {
                                bestFriends.Add(friend.fbName, friend.ScoreCasual);
                            }


                        }
                    }
                }

                // index ends at the player's position in bestFriends, counted from 0; if the name
                // is absent the loop runs out and index equals the count, for example 7 with seven
                // entries.
                int index = 0;
                foreach (var item in bestFriends)
                {
                    if (item.Key == m_facebookManager.UserName)
                        break;
                    index++;
                }

                int friendCount = bestFriends.Count;

                // Row 1 shows the first entry. Its credit button is off when that entry is the
                // player; otherwise CheckSendCreditReady chooses between the button and the done
                // marker.
                if (friendCount > 0)
                {
                    ((TextPanel)m_widgets["name_1"]).Text = bestFriends.ElementAt(0).Key;
                    ((TextPanel)m_widgets["score_1"]).Text = ((int)bestFriends.ElementAt(0).Value).ToScore();

                    ((SIPicture)m_buttons["send_credit_1"]).Enable = !(index == 0);

                    if (index != 0)
                    {
                        if (m_dataProxy.CheckSendCreditReady(bestFriends.ElementAt(0).Key))
                        {
                            ((SIPicture)m_buttons["send_credit_1"]).Enable = true;
                            m_widgets["send_credit_done_1"].Enable = false;
                        }
                        else
                        {
                            ((SIPicture)m_buttons["send_credit_1"]).Enable = false;
                            m_widgets["send_credit_done_1"].Enable = true;
                        }
                    }
                }


                // Row 2 follows the same rules for the second entry and is hidden entirely when
                // there are fewer than two entries.
                if (friendCount > 1)
                {
                    ((TextPanel)m_widgets["name_2"]).Text = bestFriends.ElementAt(1).Key;
                    ((TextPanel)m_widgets["score_2"]).Text = ((int)bestFriends.ElementAt(1).Value).ToScore();

                    ((SIPicture)m_buttons["send_credit_2"]).Enable = !(index == 1);

                    if (index != 1)
                    {
                        if (m_dataProxy.CheckSendCreditReady(bestFriends.ElementAt(1).Key))
                        {
                            ((SIPicture)m_buttons["send_credit_2"]).Enable = true;
                            m_widgets["send_credit_done_2"].Enable = false;
                        }
                        else
                        {
                            ((SIPicture)m_buttons["send_credit_2"]).Enable = false;
                            m_widgets["send_credit_done_2"].Enable = true;
                        }
                    }
                }
                else
                {
                    m_widgets["name_2"].Enable = false;
                    m_widgets["score_2"].Enable = false;

                    ((SIPicture)m_buttons["send_credit_2"]).Enable = false;
                }

                // With three or more entries, row 3 shows either the third entry or, when index is
                // 2 or more, the player's name, HighScore and rank index + 1. A player at index 4
                // appears as rank 5, and one missing from seven entries as rank 8.
                if (friendCount > 2)
                {
                    // With index 0 or 1 the player already appears in rows 1 or 2, so the third
                    // entry gets rank "3" and the usual credit check.
                    if (index < 2)
                    {
                        ((TextPanel)m_widgets["name_3"]).Text = bestFriends.ElementAt(2).Key;
                        ((TextPanel)m_widgets["score_3"]).Text = ((int)bestFriends.ElementAt(2).Value).ToScore();
                        ((TextPanel)m_widgets["index_3"]).Text = "3";

                        if (m_dataProxy.CheckSendCreditReady(bestFriends.ElementAt(2).Key))
                        {
                            ((SIPicture)m_buttons["send_credit_3"]).Enable = true;
                            m_widgets["send_credit_done_3"].Enable = false;

                        }
                        else
                        {
                            ((SIPicture)m_buttons["send_credit_3"]).Enable = false;
                            m_widgets["send_credit_done_3"].Enable = true;
                        }

                    }
                    else 
                    {
                        ((SIPicture)m_buttons["send_credit_3"]).Enable = false;

                        ((TextPanel)m_widgets["name_3"]).Text = m_facebookManager.UserName;
                        ((TextPanel)m_widgets["score_3"]).Text = ((int)m_facebookManager.HighScore).ToScore();
                        ((TextPanel)m_widgets["index_3"]).Text = (index+1).ToString();
                    }
                    
                }
                else
                {
                    // With fewer than three entries, row 3 is hidden and its credit button
                    // disabled.
                    m_widgets["name_3"].Enable = false;
                    m_widgets["score_3"].Enable = false;

                    ((SIPicture)m_buttons["send_credit_3"]).Enable = false;
                }
            }

        } // UpdateFacebookWidgets
    }
}
