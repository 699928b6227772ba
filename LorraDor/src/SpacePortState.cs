/*
 * Space port sub-state that lets the player pick, buy and select an extra ship through
 * SpacePortDialog. Initialize wires the dialog's events: button1 and cancel both close the
 * sub-state, the buy button runs BuyShip, and ship icons run ShipSelected, where tapping the same
 * icon twice in a row acts like pressing buy. BuyShip selects an owned ship, opens the coin
 * purchase sub-state when bills are short, or spends bills to unlock the ship. Every path that
 * doesn't stop for coins refreshes the description widgets. OnEnter reopens the dialog with the
 * standard ship described.
 */
using System;
using SyveRa;

namespace LorraDor
{
	public class SpacePortState : SyveRa.GameSubState
	{
		[Inject]
		public ISysIndependent m_sysIndependent { protected get; set; }
		[Inject]
		public SpacePortDialog m_dialog { protected get; set; }
		[Inject]
		public IGameTime m_gameTime { private get; set; }
		[Inject]
		public DataProxy m_dataProxy { private get; set; }
		[Inject]
		public NinjectKernelWrapper m_kernelWrapper { private get; set; }
		[Inject]
		public BuyCoinsState m_buyCoinsState { private get; set; }
		[Inject]
		public ISoundManager m_soundManager { private get; set; }
		[Inject]
		public ISceneManager m_sceneManager { private get; set; }
		[Inject]
		public RunnerPlayer m_player { private get; set; }
		[Inject]
		public RunnerParameterProxy m_parameter { private get; set; }
		[Inject]
		public TeslaMartState m_teslaMart { private get; set; }

		private string m_previousSelectedItem;
	
		public override void Initialize(IGameState parent)
		{
			base.Initialize(parent);
			m_parentState = parent;
			m_name = "SpacePort";


			LayoutProfile playerSettings = (LayoutProfile)m_contentLoader.LayoutProfile;


			m_dialog.Initialize (playerSettings.GetPage ("spaceport"), playerSettings);
			m_dialog.Button1Pressed += delegate(string buttonName) {
				m_parentState.DisableSubState();
				((GameState)m_dialog).Active = false;
			};

			m_dialog.ButtonBuyPressed += BuyShip;

			m_dialog.ButtonIconPressed += ShipSelected;

			m_dialog.Cancel += delegate(string buttonName) {
				m_parentState.DisableSubState();
				((GameState)m_dialog).Active = false;
			};
			m_dialog.ClickSound = "sounds/button";
			// With no previous item yet, this only runs UpdateSelectedItemDescription. Because
			// "item_0" matches none of its cases, the texts and the buy label start empty.
			ShipSelected("item_0");

			// The coin purchase state is placed under the dialog. BuyShip later switches the
			// dialog to a sub-state named BuyCoins.
			m_buyCoinsState.Initialize (m_dialog);

			((GameState)m_dialog).AddSubState (m_buyCoinsState);
		}

		private void BuyShip(string buttonName)
		{
			// These defaults make any selection other than the two extra ships, such as
			// "standard_ship", count as owned ship 0, so pressing the button just selects the
			// standard ship.
			int shipId = 0;
			bool curItemOwned = true;
			switch (m_dialog.SelectedItem) 
			{
			case "magnet_ship":
				shipId = 1;
				curItemOwned = m_dataProxy.GetExtraShipMagnet ();
				break;
			case "shield_ship":
				shipId = 2;
				curItemOwned = m_dataProxy.GetExtraShipAutoShield ();
				break;
			}
			// Owned ships are only selected. Buying happens in the else branch and does not select
			// the new ship, so the description changes to owned and Select, and a second press
			// selects it.
			if (curItemOwned) 
			{
				if (m_dataProxy.GetSelectedShip () != shipId) 
				{
					m_dataProxy.SetSelectedShip (shipId);
				}
			} else 
			{
				if (!string.IsNullOrEmpty (m_dialog.SelectedItem)) 
				{
					// For example, with a price of 500 and 300 bills the check is true: the coin
					// purchase sub-state opens and the method returns before any description
					// refresh or ship update.
					if (m_parameter.GetPriceOfExtraShip () > m_dataProxy.GetNumOfBills()) 
					{
						((GameState)m_dialog).SetSubState ("BuyCoins");
						return;
					}
					switch (m_dialog.SelectedItem) 
					{
					case "magnet_ship":
						StatisticsTracker.LogEvent ("BuyMagneticShip");
						m_dataProxy.SetExtraShipMagnet (true);
						break;
					case "shield_ship":
						StatisticsTracker.LogEvent ("BuyShieldShip");
						m_dataProxy.SetExtraShipAutoShield (true);
						break;
					}
					m_soundManager.PlayEffect ("sounds/item_coin");
					// The price is cast to int before it is negated, so a fractional price is
					// truncated. A price of 499.9 deducts 499.
					m_dataProxy.AddBills (-(int)m_parameter.GetPriceOfExtraShip ());
				}
			}
			UpdateSelectedItemDescription (m_dialog.SelectedItem);
			m_player.UpdateShipType ();
		}

		private void ShipSelected(string buttonName)
		{
			// A repeated tap on the icon already described acts as a confirm and runs the buy path
			// with an empty button name, which BuyShip does not read.
			if (m_previousSelectedItem == buttonName) 
			{
				BuyShip ("");
				return;
			}
			UpdateSelectedItemDescription (buttonName);
		}

		private void UpdateSelectedItemDescription(string buttonName)
		{
			// Recording the item here is what lets ShipSelected treat the next tap on the same
			// icon as a repeat.
			m_previousSelectedItem = buttonName;
			string shipName = "";
			string itemText = "";
			string itemPrice = "";
			string buttonText = "";

			string shipOwnedText = "";
			// Ship ids 0 to 2 match the ids BuyShip stores. Any other value leaves the
			// selected-ship line empty.
			int ship = m_dataProxy.GetSelectedShip ();
			switch (ship) 
			{
			case 0:
				shipOwnedText = "Selected Ship: Standard";
				break;
			case 1:
				shipOwnedText = "Selected Ship: Magnet";
				break;
			case 2:
				shipOwnedText = "Selected Ship: Shield";
				break;
			}

			switch (buttonName) 
			{
			case  "standard_ship":
				shipName = "Standard Ship";
				itemText = "Perfect space ship without any flaws, but also without any extras. Perfect to start your chase against Dr. Mabuse.";
				itemPrice = "owned";
				buttonText = "Select";
				break;
			case "magnet_ship":
				shipName = "Magnet Ship";
				itemText = "Its powerfull electric magnet uses a secret wave dimension to attract coins and helpfull items and make them easier to collect.";
				if (m_dataProxy.GetExtraShipMagnet ()) 
				{
					itemPrice = "owned";
					buttonText = "Select";
				} else 
				{
					itemPrice = "Bills: " + ((int)m_parameter.GetPriceOfExtraShip ()).ToString ();
					buttonText = "Buy";
				}
				break;
			case "shield_ship":
				shipName = "Shield Ship";
				itemText = "Tons of volts circle on the ship's surface mercilessly destroying any enemy or bullet on touch. Breaks after one time though.";
				if (m_dataProxy.GetExtraShipAutoShield ()) 
				{
					itemPrice = "owned";
					buttonText = "Select";
				} else 
				{
					itemPrice = "Bills: " + ((int)m_parameter.GetPriceOfExtraShip ()).ToString ();
					buttonText = "Buy";
				}
				break;
			}
			((TextPanel)m_dialog.Widgets ["item_name"]).Text = shipName;
			((TextPanel)m_dialog.Widgets ["item_text"]).Text = itemText;
			((TextPanel)m_dialog.Widgets ["item_price"]).Text = itemPrice;
			((TextPanel)m_dialog.Widgets ["selected_ship"]).Text = shipOwnedText;
			m_dialog.Buttons ["buy_selected"].Label = buttonText;

			// After the labels change, the content of m_teslaMart is refreshed as well.
			m_teslaMart.UpdateAllContent ();
		}
		public override void OnEnter()
		{
			StatisticsTracker.LogEvent("SpacePortDialogOpen");
			m_dialog.ShowDialog();
			m_parentState.MessageDialogState = m_dialog;

			// Clearing the previous item makes the following call show the standard ship's
			// description rather than buy it; Buy reads the dialog's selection, so it is set too.
			m_previousSelectedItem = "";
			m_dialog.SelectedItem = "standard_ship";
			ShipSelected ("standard_ship");

			// Forces a full garbage collection and waits for pending finalizers each time the
			// space port is entered.
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();

		}
	}
}
