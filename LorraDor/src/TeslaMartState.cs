/*
 * A shop sub-state opened from a RunnerState level. Initialize connects the dialog's events to
 * handlers, sets button textures and labels, builds a dictionary of shop items from teslamart.xml
 * keyed by item id, and attaches the buy-coins and space-port sub-states. A first tap on an item
 * icon shows its description and a second tap on the same icon buys it. A purchase checks the coin
 * balance, applies the item through DataProxy, deducts the price and refreshes labels and counts.
 * OnEnter shows the dialog and reloads all displayed values from the stored data.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using SyveRa;
using System.Xml.Linq;

namespace LorraDor
{
    public class TeslaMartState : GameSubState
    {
        /// <summary>
        /// Highest stored shoot level; at this value the icon shows "Max" and buying is refused.
        /// </summary>
        private const int m_maxShootLv = 34;
        /// <summary>
        /// Highest stored hitbox level; at this value the icon shows "Max" and buying is refused.
        /// </summary>
        private const int m_maxHitboxLv = 14;

        [Inject()]
        public ISysIndependent m_sysIndependent { protected get; set; }
        [Inject()]
        public TeslaMartDialog m_dialog { protected get; set; }
        [Inject()]
        public IGameTime m_gameTime { private get; set; }
        [Inject()]
        public DataProxy m_dataProxy { private get; set; }
        [Inject()]
        public NinjectKernelWrapper m_kernelWrapper { private get; set; }

        [Inject()]
        public BuyCoinsState m_buyCoinsState { private get; set; }

        [Inject()]
        public SpacePortState m_spacePortState { private get; set; }

        [Inject()]
        public ISoundManager m_soundManager { private get; set; }

        [Inject()]
        public ISceneManager m_sceneManager { private get; set; }

        /// <summary>
        /// The parent level, needed to close the shop and resume play.
        /// </summary>
        private RunnerState m_level;

        private XElement m_xml;
        /// <summary>
        /// Shop items keyed by ShopItemBase.Id, which must match the dialog's button names, such as
        /// "item_0".
        /// </summary>
        private Dictionary<string, ShopItemBase> m_shopItems;
        /// <summary>
        /// Last item icon tapped; a tap matching it counts as a purchase.
        /// </summary>
        private string m_previousSelectedItem;
        [Inject()]
        public RunnerPlayer m_player { private get; set; }
        public override void Initialize(IGameState parent)
        {
            base.Initialize(parent);

            // The parent must be a RunnerState, or this cast throws InvalidCastException.
            m_level = (RunnerState)parent;

            m_name = "TeslaMart";

            var profile = m_contentLoader.LayoutProfile;

            m_dialog.Initialize(profile.GetPage("tesla_mart"), profile);
            // Closing the shop this way also resumes game time and notifies the level.
            m_dialog.Button1Pressed += (string buttonName) =>
            {
                m_level.DisableSubState();
                m_gameTime.Continue();
                m_level.AfterTeslaMart();
            };
            m_dialog.ButtonBuyPressed += new TeslaMartDialog.ButtonHandler(BuyItem);
            m_dialog.ButtonIconPressed += new TeslaMartDialog.ButtonHandler(ItemSelected);
            // Cancel disables the sub-state and deactivates the level without resuming game time.
            m_dialog.Cancel += (string buttonName) =>
            {
                m_level.DisableSubState();
                m_level.Active = false;
            };

            // Sets the level labels on the first two icons from the stored levels before the
            // dialog is shown.
            UpdateShootLevelIcon();
            UpdateHitboxLevelIcon();

            m_dialog.ClickSound = "sounds/button";



            ((SIPicture)m_dialog.Buttons["item_2"]).Texture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/button_flight_rush_1", "gui");
            ((SIPicture)m_dialog.Buttons["item_3"]).Texture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/button_flight_rush_2", "gui");

            ((SIPicture)m_dialog.Buttons["item_4"]).Texture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/button_life_shield", "gui");

            ((SIPicture)m_dialog.Buttons["item_5"]).Texture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/button_bullet_cancel", "gui");

            ((SIPicture)m_dialog.Buttons["item_6"]).Texture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/button_slow_down", "gui");

            ((SIPicture)m_dialog.Buttons["item_7"]).Texture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/button_surprise_coil", "gui");

            ((SIPicture)m_dialog.Buttons["item_8"]).Enable = false;
            // Slot 9 loses its label and, like slot 8, is disabled.
            m_dialog.Buttons["item_9"].Label = "";
            ((SIPicture)m_dialog.Buttons["item_9"]).Enable = false;

            ((SIPicture)m_dialog.Buttons["item_10"]).Texture = m_contentLoader.LoadBelbedorTexture2D("level_r/items/ship_port", "gui");

            ((SIPicture)m_dialog.Buttons["item_11"]).Texture = m_contentLoader.LoadBelbedorTexture2D("level_r/shop/buy_coins_5", "gui");
            // Slot 11 is not a product; ItemSelected sends it to the buy-coins sub-state.
            m_dialog.Buttons["item_11"].Label = "Buy";
            m_dialog.Buttons["item_11"].SetFontSize("L");

            m_shopItems = new Dictionary<string, ShopItemBase>();

            // parse xml
            XDocument xdoc = m_contentLoader.LoadDataFile("scripts/teslamart.xml");

            // Root element name expected in the file; if it is absent m_xml is null and the next
            // call throws.
            m_xml = xdoc.Element("SyveRa");

            m_xml.Elements().ForEach(item =>
            {
                // A fresh item instance from the kernel for each child element of the root.
                ShopItemBase shopItem = m_kernelWrapper.GetKernel().Get<ShopItemBase>();
                shopItem.Initialize(item);

                // Dictionary.Add throws if two elements yield the same Id.
                m_shopItems.Add(shopItem.Id, shopItem);
            });

            // Must follow parsing, since it looks up m_shopItems; with no previous selection it
            // only fills the description and remembers item_0.
            ItemSelected("item_0");

            // The sub-states are later reached by name through SetSubState("BuyCoins") and
            // SetSubState("SpacePort").
            m_buyCoinsState.Initialize(m_dialog);
            m_dialog.AddSubState(m_buyCoinsState);

            m_spacePortState.Initialize(m_dialog);
            m_dialog.AddSubState(m_spacePortState);

            UpdateQuantities();

            m_dialog.EnableDialogBackground();

        }

        /// <summary>
        /// Buttons item_2 to item_8 must be ItemButton instances, or these casts throw.
        /// </summary>
        private void UpdateQuantities()
        {
            ((ItemButton)m_dialog.Buttons["item_2"]).ItemCount = m_dataProxy.GetNumOfFlightRush1().ToString();
            ((ItemButton)m_dialog.Buttons["item_3"]).ItemCount = m_dataProxy.GetNumOfFlightRush2().ToString();
            ((ItemButton)m_dialog.Buttons["item_4"]).ItemCount = m_dataProxy.GetNumOfLiveShield().ToString();
            ((ItemButton)m_dialog.Buttons["item_5"]).ItemCount = m_dataProxy.GetNumOfBulletCancel().ToString();
            ((ItemButton)m_dialog.Buttons["item_6"]).ItemCount = m_dataProxy.GetNumOfSlowDown().ToString();
            ((ItemButton)m_dialog.Buttons["item_7"]).ItemCount = m_dataProxy.GetNumOfSurprise().ToString();
            ((ItemButton)m_dialog.Buttons["item_8"]).ItemCount = m_dataProxy.GetNumOfDeferred().ToString();
        }

        private void BuyItem(string buttonName)
        {
            // With no selected item nothing happens.
            if (!string.IsNullOrEmpty(m_dialog.SelectedItem))
            {
                ShopItemBase item = m_shopItems[m_dialog.SelectedItem];
                int price = item.GetPrice();

                // Price 50 with 30 coins opens the buy-coins sub-state and spends nothing.
                if (price > m_dataProxy.GetNumOfCoins())
                {
                    // go to buy coins
                    m_dialog.SetSubState("BuyCoins");
                    return;
                }

                switch (m_dialog.SelectedItem)
                {
                    case "item_0":
                        {
                            // At the cap the method returns before the sound and the deduction, so
                            // nothing is charged.
                            if (m_dataProxy.GetRunnerShootLevel() < m_maxShootLv)
                            {
                                StatisticsTracker.LogEvent("ShootLevelUp");
                                // Raises the level by one, capped: level 33 becomes 34.
                                m_dataProxy.SetRunnerShootLevel(Math.Min(m_maxShootLv, m_dataProxy.GetRunnerShootLevel() + 1));
                                UpdateShootLevelIcon();
                            }
                            else
                            {
                                return;
                            }
                            break;
                        }

                    case "item_1":
                        {
                            if (m_dataProxy.GetRunnerHitboxLevel() < m_maxHitboxLv)
                            {
                                StatisticsTracker.LogEvent("HitboxLevelUp");
                                m_dataProxy.SetRunnerHitboxLevel(Math.Min(m_maxShootLv, m_dataProxy.GetRunnerHitboxLevel() + 1));
                                UpdateHitboxLevelIcon();
                            }
                            else
                            {
                                return;
                            }
                            break;
                        }

                    // Each consumable purchase adds exactly one to its stored count.
                    case "item_2":
                        StatisticsTracker.LogEvent("BuyFlightRush1");
                        m_dataProxy.AddFlightRush1(1);
                        break;

                    case "item_3":
                        StatisticsTracker.LogEvent("BuyFlightRush2");
                        m_dataProxy.AddFlightRush2(1);
                        break;

                    case "item_4":
                        StatisticsTracker.LogEvent("BuyLiveShield");
                        m_dataProxy.AddLiveShield(1);
                        break;

                    case "item_5":
                        StatisticsTracker.LogEvent("BuyBUlletCancel");
                        m_dataProxy.AddBulletCancel(1);
                        break;

                    case "item_6":
                        StatisticsTracker.LogEvent("BuySlowDown");
                        m_dataProxy.AddSlowDown(1);
                        break;

                    case "item_7":
                        StatisticsTracker.LogEvent("BuySurprise");
                        m_dataProxy.AddSurprise(1);
                        break;

                    case "item_8":
                        StatisticsTracker.LogEvent("Buy");
                        m_dataProxy.AddDeferred(1);
                        break;
                }

                m_soundManager.PlayEffect("sounds/item_coin");
                // Deducts the price: 120 coins and a price of 50 leave 70.
                m_dataProxy.SetNumOfCoins(m_dataProxy.GetNumOfCoins() - price);

                // Refreshing here lets the max-level text appear right after the last upgrade.
                UpdateSelectedItemDescription(m_dialog.SelectedItem);

                UpdateQuantities();
            }
        }

        private void ItemSelected(string buttonName)
        {
            // Slots 10 and 11 open a sub-state instead of being products; the dialog's selection
            // is put back to the last product so Buy still targets it, and m_previousSelectedItem
            // stays unchanged.
            if (buttonName == "item_10")
            {
                m_dialog.SetSubState("SpacePort");
                m_dialog.SelectedItem = m_previousSelectedItem;
                return;
            }

            if (buttonName == "item_11")
            {
                m_dialog.SetSubState("BuyCoins");
                m_dialog.SelectedItem = m_previousSelectedItem;
                return;
            }

            // Tapping item_4 shows its description, tapping it again buys one, and each further
            // tap buys another, because m_previousSelectedItem stays item_4.
            if (m_previousSelectedItem == buttonName)
            {
                BuyItem("");
            }
            else
            {
                UpdateSelectedItemDescription(buttonName);
            }

            m_previousSelectedItem = buttonName;
        }

        private void UpdateSelectedItemDescription(string buttonName)
        {
            // buttonName must be a key of m_shopItems, or the lookup throws KeyNotFoundException.
            ShopItemBase item = m_shopItems[buttonName];

            // Items whose integer id is 9 or higher leave the text panels unchanged.
            if (item.GetIntId() >= 9)
            {
                return;
            }

            ((TextPanel)m_dialog.Widgets["item_name"]).Text = item.Name;
            ((TextPanel)m_dialog.Widgets["item_text"]).Text = item.Description;
            ((TextPanel)m_dialog.Widgets["item_price"]).Text = "Price: " + item.GetPrice().ToString();

            // shooting upgrades

            if (buttonName == "item_0" && m_dataProxy.GetRunnerShootLevel() == m_maxShootLv)
            {
                ((TextPanel)m_dialog.Widgets["item_text"]).Text = "teslamart_max_shoot_level".Localize();
                ((TextPanel)m_dialog.Widgets["item_price"]).Text = "Price: n.a.";
                return;
            }

            // At the hitbox cap, the general text and price are replaced in the same way.
            if (buttonName == "item_1" && m_dataProxy.GetRunnerHitboxLevel() == m_maxHitboxLv)
            {
                ((TextPanel)m_dialog.Widgets["item_text"]).Text = "teslamart_max_hitbox_level".Localize();
                ((TextPanel)m_dialog.Widgets["item_price"]).Text = "Price: n.a.";
                return;
            }

        }

        public void UpdateShootLevelIcon()
        {
            m_dialog.Buttons["item_0"].SetFontSize("M");

            if (m_dataProxy.GetRunnerShootLevel() == m_maxShootLv)
            {
                m_dialog.Buttons["item_0"].Label = "\nMax";
                return;
            }

            // The label shows the stored level plus 2, so stored 0 reads "Lv. 2"; the leading
            // newline puts it on a second line.
            m_dialog.Buttons["item_0"].Label = "\nLv. " + (m_dataProxy.GetRunnerShootLevel() + 2).ToString();
        }

        public void UpdateHitboxLevelIcon()
        {
            // Every hitbox label refresh, including the one after a purchase, also refreshes the
            // player's collision radius.
            m_player.UpdateCollisionRadius();

            m_dialog.Buttons["item_1"].SetFontSize("M");

            if (m_dataProxy.GetRunnerHitboxLevel() == m_maxHitboxLv)
            {
                m_dialog.Buttons["item_1"].Label = "\nMax";
                return;
            }

            m_dialog.Buttons["item_1"].Label = "\nLv. " + (m_dataProxy.GetRunnerHitboxLevel() + 2).ToString();
        }

        /// <summary>
        /// Reloads counts, both level icons and the description of the dialog's current selection
        /// from DataProxy.
        /// </summary>
        public void UpdateAllContent()
        {
            UpdateQuantities();
            UpdateHitboxLevelIcon();
            UpdateShootLevelIcon();
            UpdateSelectedItemDescription(m_dialog.SelectedItem);
        }

        public override void OnEnter()
        {
            StatisticsTracker.LogEvent("TeslaMartDialogOpen");

            m_dialog.ShowDialog();

            // Makes the level's MessageDialogState refer to this dialog.
            m_level.MessageDialogState = m_dialog;

            UpdateAllContent();

            // Forces a full collection and blocks until pending finalizers run, on every opening
            // of the shop.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }

    }
}
