/*
 * Runs the in-game store and reward dialog as a substate: Initialize loads the dialog page from
 * the layout profile and wires its button and cancel events, and OnEnter fills in prices,
 * subscribes to store callbacks, greys out rewards already claimed and shows the dialog. A buy
 * button passes a product index to the purchase manager, and the reward arrives later through
 * ProductObtained, which maps the product id to coins or bills in DataProxy. Rating, Facebook and
 * invite buttons check connectivity first and report problems through one shared timed message.
 * Close undoes the store subscription, hides the dialog and raises OnClose, so OnEnter and Close
 * must stay paired.
 */
using System;
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{
    /// <summary>
    /// Coin and bill store plus rating, Facebook and invite rewards; opened from the shop and
    /// closes itself after any purchase.
    /// </summary>
    public class BuyCoinsState : GameSubState
    {
        [Inject()]
        public DialogBase m_dialog { protected get; set; }
        
        [Inject()]
        public IGameTime m_gameTime { private get; set; }

        [Inject()]
        public DataProxy m_dataProxy { private get; set; }

        [Inject()]
        public NinjectKernelWrapper m_kernelWrapper { private get; set; }

        [Inject()]
        public ISoundManager m_soundManager { private get; set; }

        [Inject()]
        public ISysIndependent m_sysIndependent { protected get; set; }

        [Inject()]
        public FacebookManager m_facebookManager { protected get; set; }

        /// <summary>
        /// One TimedMessage instance serves every status text in this dialog, so a new message uses
        /// the same position, size and font set in Initialize.
        /// </summary>
        [Inject()]
        public TimedMessage m_timedMessage { protected get; set; }

        [Inject()]
        public IGameStateManager m_gameStateManager { protected get; set; }

        [Inject()]
        public ApprequestManager m_apprequestManager { protected get; set; }

        /// <summary>
        /// Raised as the last step of Close, after the substate is disabled and the dialog is
        /// inactive.
        /// </summary>
        public event Action OnClose;

        [Inject()]
        public IPurchaseManager m_purchaseManager { protected get; set; }

        /// <summary>
        /// Purchase events are subscribed in OnEnter and dropped in Close, so a reward is only
        /// granted while this dialog is open.
        /// </summary>
        public override void Initialize(IGameState parent)
        {
            base.Initialize(parent);

            m_name = "BuyCoins";

            var profile = m_contentLoader.LayoutProfile;

            // Later code finds widgets and buttons on this page by name, such as price_coin_1,
            // button_rate and claim_invite, so renaming one in the layout breaks those lookups and
            // casts.
            m_dialog.Initialize(profile.GetPage("dialog_buy_coins"), profile);
            m_dialog.ButtonPressed += new DialogBase.ButtonHandler(ButtonPressed);
            // Cancel goes through Close like a purchase does, so leaving without buying also
            // removes the store subscription.
            m_dialog.Cancel += (string buttonName) =>
            {
                Close();
            };

            m_timedMessage.Initialize();
            m_timedMessage.Position = new Vector2(0.5f, 0.5f);
            m_timedMessage.Size = new Vector2(0.8f, 0.3f);
            // Timed messages stay two seconds.
            m_timedMessage.DisplayDuration = 2000;
            m_timedMessage.Font = "defaultFont";
            m_timedMessage.FontSize = "L";
        }

        /// <summary>
        /// Price widgets 1 to 7 map to store indices 0 to 6, and assume at least seven products
        /// once any exist.
        /// </summary>
        public void ReadProductInfo()
        {
            // With no products loaded, the price panels keep whatever text the layout gave them;
            // this runs on every OnEnter, so prices appear once the store list arrives.
            if (m_purchaseManager.GetNumOfProducts() > 0)
            {
                ((TextPanel)m_dialog.Widgets["price_coin_1"]).Text = m_purchaseManager.GetProductPrize(0);
                ((TextPanel)m_dialog.Widgets["price_coin_2"]).Text = m_purchaseManager.GetProductPrize(1);
                ((TextPanel)m_dialog.Widgets["price_coin_3"]).Text = m_purchaseManager.GetProductPrize(2);
                ((TextPanel)m_dialog.Widgets["price_coin_4"]).Text = m_purchaseManager.GetProductPrize(3);
                ((TextPanel)m_dialog.Widgets["price_bill_1"]).Text = m_purchaseManager.GetProductPrize(4);
                ((TextPanel)m_dialog.Widgets["price_bill_2"]).Text = m_purchaseManager.GetProductPrize(5);
                ((TextPanel)m_dialog.Widgets["price_bill_3"]).Text = m_purchaseManager.GetProductPrize(6);
            }
        }

        /// <summary>
        /// Unknown product ids grant nothing, but the dialog still closes.
        /// </summary>
        public void ProductObtained(string productId)
        {
            // For example, the coins.4 id adds 200000 coins and bills.3 adds 90 bills; ids are
            // matched as exact, case-sensitive strings and must equal the store's product ids.
            switch (productId)
            {
                // coins

                case "com.dalbeno.teslapunk.coins.1":
                    m_dataProxy.AddCoins(12000);
                    break;

                case "com.dalbeno.teslapunk.coins.2":
                    m_dataProxy.AddCoins(30000);
                    break;

                case "com.dalbeno.teslapunk.coins.3":
                    m_dataProxy.AddCoins(90000);
                    break;

                case "com.dalbeno.teslapunk.coins.4":
                    m_dataProxy.AddCoins(200000);
                    break;

                // bills

                case "com.dalbeno.teslapunk.bills.1":
                    m_dataProxy.AddBills(10);
                    break;

                case "com.dalbeno.teslapunk.bills.2":
                    m_dataProxy.AddBills(30);
                    break;

                case "com.dalbeno.teslapunk.bills.3":
                    m_dataProxy.AddBills(90);
                    break;

            }

            // Closing also unsubscribes this handler, so later store callbacks grant nothing until
            // the dialog is opened again.
            Close();
        }

        private void ButtonPressed(string buttonName)
        {
            // Indices match ReadProductInfo: buy_pack1 to buy_pack4 give 0 to 3 for coins and
            // bill_pack1 to bill_pack3 give 4 to 6 for bills; unlisted button names do nothing.
            switch (buttonName)
            {
                case "buy_pack1":
                    PurchaseProduct(0);
                    break;

                case "buy_pack2":
                    PurchaseProduct(1);
                    break;

                case "buy_pack3":
                    PurchaseProduct(2);
                    break;

                case "buy_pack4":
                    PurchaseProduct(3);
                    break;

                case "bill_pack1":
                    PurchaseProduct(4);
                    break;

                case "bill_pack2":
                    PurchaseProduct(5);
                    break;

                case "bill_pack3":
                    PurchaseProduct(6);
                    break;

                // The button is disabled before the review opens, so it cannot be pressed twice
                // during this visit.
                case "button_rate":
                    // When offline, the button stays enabled, so the player can try again later.
                    if (m_sysIndependent.IsInternetConnected())
                    {
                        DisableRating();
                        m_sysIndependent.OpenReview();
                    }
                    else
                    {
                        m_gameStateManager.DisplayMessage(m_timedMessage, "No Internet Connection!");
                    }

                    break;

                case "button_facebook":
                    if (m_sysIndependent.IsInternetConnected())
                    {

                        // When Facebook is not ready and the first login has already been used,
                        // this press shows no message and does nothing.
                        if (m_facebookManager.Ready)
                        {
                            m_gameStateManager.DisplayMessage(m_timedMessage, "Already logged in.");
                        }
                        else if (m_dataProxy.GetFirstFacebookLogin())
                        {
                            // The handler unsubscribes itself only once connected; failed attempts
                            // leave it attached, and pressing again adds another.
                            m_facebookManager.ConnectionStateChange += new EventHandler(FacebookConnect);
                            m_facebookManager.Connect();
                        }

                    }
                    else
                    {
                        m_gameStateManager.DisplayMessage(m_timedMessage, "No Internet Connection!");
                    }

                    break;

                case "button_invite":
                    if (m_sysIndependent.IsInternetConnected())
                    {
                        if (m_facebookManager.Ready)
                        {
                            // This only needs Facebook to be ready; the invite button is greyed
                            // out only by DisableClaimedButtons, when the dialog opens.
                            m_apprequestManager.InviteFriendsSendCredit();
                        }
                        else
                        {
                            m_gameStateManager.DisplayMessage(m_timedMessage, "Facebook login required!");
                        }
                    }
                    else
                    {
                        m_gameStateManager.DisplayMessage(m_timedMessage, "No Internet Connection!");
                    }
                    break;
            }
        }

        /// <summary>
        /// Blocks the store call when offline or when the product list has not loaded.
        /// </summary>
        private void PurchaseProduct(int id)
        {
            // Both checks always run, and either one failing shows the same message, so the player
            // is not told which one failed.
            bool canPurchase = true;

            if (!(m_sysIndependent.IsInternetConnected()))
            {
                canPurchase = false;
            }

            if (m_purchaseManager.GetNumOfProducts() == 0)
            {
                canPurchase = false;
            }

            if (canPurchase)
            {
                // The outcome is not returned here; a completed purchase comes back through the
                // ProductObtained event subscribed in OnEnter.
                m_purchaseManager.PurchaseProduct(id);
            }
            else
            {
                m_gameStateManager.DisplayMessage(m_timedMessage, "Cannot proceed transaction");
                return;
            }
        }

        /// <summary>
        /// The first-login flag is rechecked so the 2000-coin bonus is paid only once even if
        /// several handlers remain attached.
        /// </summary>
        public void FacebookConnect(object sender, EventArgs args)
        {
            if (m_facebookManager.FBConnectionState == FBConnectionState.CONNECTED)
            {
                m_facebookManager.ConnectionStateChange -= FacebookConnect;
                if (m_dataProxy.GetFirstFacebookLogin())
                {
                    m_dataProxy.DoneFirstFacebookLogin();

                    m_dataProxy.AddCoins(2000);
                    m_soundManager.PlayEffect("sounds/item_coin");
                    m_gameStateManager.DisplayMessage(m_timedMessage, "You earned 2000 coins for your first time Facebook logging!");

                    // Greys out the Facebook reward for the rest of this visit; on later visits
                    // DisableClaimedButtons does the same from the cleared flag.
                    DisableFacebook();
                }
            }
        }

        private void Close()
        {
            // A new delegate on the same method still removes the earlier subscription, since
            // delegate equality compares target and method.
            m_purchaseManager.ProductObtained -= new ProductObtainedHandler(ProductObtained);

            // The order matters to listeners: by the time OnClose runs, the parent no longer has
            // an active substate and the dialog is inactive.
            m_parentState.DisableSubState();
            m_dialog.Active = false;
            // The event is null when nobody subscribed, so it is raised only if there is at least
            // one listener.
            if (OnClose != null)
            {
                OnClose();
            }
        }

        /// <summary>
        /// The rate button must be an SIPicture for this cast; its claim widget is disabled with it
        /// so both look unavailable together.
        /// </summary>
        private void DisableRating()
        {
            ((SIPicture)m_dialog.Buttons["button_rate"]).Enable = false;
            m_dialog.Widgets["claim_rate"].Enable = false;
        }

        private void DisableFacebook()
        {
            ((SIPicture)m_dialog.Buttons["button_facebook"]).Enable = false;
            m_dialog.Widgets["claim_facebook"].Enable = false;
        }

        private void DisableInvite()
        {
            ((SIPicture)m_dialog.Buttons["button_invite"]).Enable = false;
            m_dialog.Widgets["claim_invite"].Enable = false;
        }

        /// <summary>
        /// Order: prices first, then the store subscription that Close removes, then the claimed
        /// rewards are greyed out before the dialog is shown and handed to the parent as its
        /// MessageDialogState.
        /// </summary>
        public override void OnEnter()
        {
            ReadProductInfo();

            // statistics stuff
            StatisticsTracker.LogEvent("BuyCoinsDialogOpen");

            m_purchaseManager.ProductObtained += new ProductObtainedHandler(ProductObtained);

            DisableClaimedButtons();

            m_dialog.ShowDialog();

            m_parentState.MessageDialogState = m_dialog;
        }

        /// <summary>
        /// Each reward button is disabled once its first-time flag is cleared.
        /// </summary>
        private void DisableClaimedButtons()
        {
            // The flags are read from DataProxy on every open, so rewards claimed in an earlier
            // visit show as disabled.
            if (!m_dataProxy.GetFirstRating())
            {
                DisableRating();
            }

            if (!m_dataProxy.GetFirstFacebookLogin())
            {
                DisableFacebook();
            }

            if (!m_dataProxy.GetFirstFriendInvite())
            {
                DisableInvite();
            }
        }

        /// <summary>
        /// Adds nothing of its own and draws only what the base substate draws.
        /// </summary>
        public override void Draw()
        {
            base.Draw();
        }
    }
}
