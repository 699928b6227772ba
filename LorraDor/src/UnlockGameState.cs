/*
 * Shows the unlock-game dialog over a level, runner or menu and drives the purchase manager from
 * its buttons. OnEnter subscribes to the manager's events, pauses play when opened from a game and
 * fills in the price. The buy button starts a purchase and the license button a receipt check,
 * each behind a blocking message that ProductObtained or PurchaseError ends. Close, reached by
 * cancelling the dialog, removes the same subscriptions so they are not added twice on the next
 * entry.
 */
using System;
using Microsoft.Xna.Framework;
using SyveRa;
using Android.Util;
using Javax.Crypto.Spec;
using Javax.Crypto;
using Dravora.Console.Api;
using Org.Json;
using Android.OS;

namespace LorraDor
{
	public class UnlockGameState : GameSubState
	{
		[Inject]
		public DialogBase m_dialog { protected get; set;}

		[Inject]
		public IGameTime m_gameTime { private get; set;}

        [Inject]
        public DataProxy m_dataProxy { private get; set; }

        [Inject]
        public NinjectKernelWrapper m_kernelWrapper { private get; set; }

		[Inject]
		public ISoundManager m_soundManager { private get; set; }

		[Inject]
		public ISysIndependent m_sysIndependent { protected get; set;}

		[Inject]
		public TimedMessage m_timedMessage { protected get; set;}

		[Inject]
        public GuiManager m_guiManager { protected get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { protected get; set; }
		public event Action OnClose;

		[Inject]
		public IPurchaseManager m_purchaseManager  { protected get; set; }

		private ParentType m_parentType;

		private string m_lastButton;

		public override void Initialize (IGameState parent)
		{
			base.Initialize (parent);
			m_name = "UnlockGame";

			LayoutProfile lp = m_contentLoader.LayoutProfile;
			m_dialog.Initialize (lp.GetPage("dialog_unlock_game"),lp);
			m_dialog.ButtonPressed += ButtonPressed;
			m_dialog.Cancel += (string buttonName) => {
                // Outside the menu the parent game state is also deactivated when the player
                // declines, besides the dialog being popped.
                if (m_parentType != ParentType.MENU)
				{
					m_parentState.Active = false;
				}
				m_parentState.PopMessageDialog();
				Close ();
			};

			m_timedMessage.Initialize ();
			m_timedMessage.Position = new Vector2 (0.5f, 0.5f);
			m_timedMessage.Size = new Vector2 (0.8f, 0.3f);
			m_timedMessage.DisplayDuration = 2000;
			m_timedMessage.Font = "defaultFont";
			m_timedMessage.FontSize = "L";


			// The parent type decides later whether game time is paused and resumed and which
			// message is shown; a parent of any other type keeps the enum's default, ARCADE.
			if (parent is LevelState) {
				m_parentType = ParentType.ARCADE;
			}
			else if (parent is RunnerState) {
				m_parentType = ParentType.RUNNER;
			}
			else if (parent is MenuState) {
				m_parentType = ParentType.MENU;
			}
		}

		public void ReadProductInfo()
		{
            m_purchaseManager.GetNumOfProducts();
		}

		public void PurchaseError()
		{
			m_guiManager.EndDisplayMessage ();
			// m_lastButton tells the two failures apart: a failed buy versus a license check that
			// found no matching receipt.
			if (m_lastButton == "button_buy")
				m_guiManager.DisplayMessage("Purchase did not complete!");
			else
				m_guiManager.DisplayMessage("No valid license found.");
		}

		/// <summary>
		/// Unlocks through the data proxy, then either resumes the game time that OnEnter paused
		/// for arcade or runner, or shows a confirmation in the menu, and finally removes the
		/// dialog.
		/// </summary>
		public void ProductObtained(string productId)
		{
			m_guiManager.EndDisplayMessage ();
			m_dataProxy.SetHero();

            if (m_parentType == ParentType.ARCADE || m_parentType == ParentType.RUNNER)
			{
				m_gameTime.Continue ();
			}
			else
			{
				m_guiManager.DisplayMessage("Game unlocked!");
			}

			m_parentState.PopMessageDialog();
			m_parentState.DisableSubState();
		}

		private void ButtonPressed(string buttonName)
		{
			m_lastButton = buttonName;
			switch(buttonName)
			{
				case "button_buy":
					PurchaseProduct();
					break;
				case "button_license":
                    CheckLicense();
					break;

			}

		}

		private void PurchaseProduct()
		{
			bool isConnected = true;
			if (!m_sysIndependent.IsInternetConnected())
				isConnected = false;


			if (!isConnected)
			{
				m_guiManager.DisplayMessage(m_timedMessage, "Cannot connect to Internt. Please check your connection.");
			}
			else
			{
				// The blocking message stays until PurchaseError or ProductObtained calls
				// EndDisplayMessage.
				m_guiManager.DisplayBlockingMessage("Transaction ongoing...");
				// Index 0 is the single product the manager requested.
				m_purchaseManager.PurchaseProduct(0);
			}
		}

		private void CheckLicense()
		{
			bool isConnected = true;
			if (!m_sysIndependent.IsInternetConnected())
				isConnected = false;

			if (!isConnected)
			{
				m_guiManager.DisplayMessage(m_timedMessage, "Cannot connect to Internt. Please check your connection.");
			}
			else
			{
				// The cast assumes the injected purchase manager is DravoraPurchaseManager; any other
				// implementation throws InvalidCastException here.
				m_guiManager.DisplayBlockingMessage("Checking for license...");
				((DravoraPurchaseManager)m_purchaseManager).CheckPurchase(0);
			}
		}

		private void Close()
		{
			m_purchaseManager.ProductObtained -= ProductObtained;
			m_purchaseManager.PurchaseError -= PurchaseError;
			m_purchaseManager.ProductInfoReceived -= ReadProductInfo;

            m_parentState.DisableSubState();
			m_dialog.Active = false;
			if(OnClose != null)
				OnClose();
		}

		public override void OnEnter()
		{
			StatisticsTracker.LogEvent ("UnlockGameDialogOpen");

			ReadProductInfo ();

			m_purchaseManager.ProductInfoReceived += ReadProductInfo;
			m_purchaseManager.ProductObtained += ProductObtained;
			m_purchaseManager.PurchaseError += PurchaseError;


			if (m_parentType == ParentType.ARCADE || m_parentType == ParentType.RUNNER)
			{
				m_gameTime.Pause ();

                if (m_parentType == ParentType.RUNNER)
                    ((RunnerState)m_parentState).OnGameOver();
			}

			m_dialog.SetHighlight (1);

            // Null until the product list has arrived, in which case the price panel keeps its
            // layout text.
            string prize = m_purchaseManager.GetProductPrize(0);

            if (prize != null)
            {
                ((TextPanel)m_dialog.Widgets["panel_price"]).Text = " Price: " + prize;
            }

            m_dialog.ShowDialog();

			// Registering the dialog with the parent pairs with PopMessageDialog on cancel or
			// unlock.
			m_parentState.MessageDialogState = m_dialog;
		}

		public override void Draw ()
		{
			base.Draw();
		}

		private enum ParentType
		{
			ARCADE,
			RUNNER,
			MENU
		}
	}
}
