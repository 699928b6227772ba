/*
 * Runs a shop dialog page. It builds a 4-by-3 grid of twelve item buttons, draws the gun and
 * hitbox icons on the first two, frames the selected item and shows the coin count. A press on any
 * button except cancel starts a stopwatch; once more than 250 ms have passed, UpdateDialog calls
 * FinalizeResult, which maps the button to a result and raises its event. Cancel and outside
 * deactivation resolve at once. Initialize creates the stopwatch and buttons, and ShowDialog
 * resets the result to DISPLAY and reactivates the page.
 */
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{	
	public class TeslaMartDialog : MenuPageState
	{
		public delegate void ButtonHandler(string buttonName);
		
		public enum DialogResult
		{
			BUTTON1,
			BUTTON_BUY,
			BUTTON_ICON,
			CANCEL,
			DISPLAY
		}
		
		private string m_clickSound;
		protected bool m_blocking = true; // block other actions when dialog is open
		private string m_pressedButton;
		private string m_selectedItem;
		/// <summary>
		/// This is the delay in milliseconds, compared with Stopwatch.ElapsedMilliseconds, between
		/// a press and its result; the pressed button shows as Selected during the delay.
		/// </summary>
		private float m_crossCheckTime = 250.0f;
		protected DialogResult m_dialogResult;
		private Stopwatch m_stopwatch;
		private BelbedorTexture2D m_selectionTexture;
		
		
        [Inject]
        public ISoundManager m_soundManager
		{
			private get;
			set;
		}
		
		[Inject]
		public DataProxy m_dataProxy
		{
			private get;
			set;
		}
		
		[Inject]
		public RunnerState m_runnerState
		{
			private get;
			set;
		}
		
		[Inject]
		public PlayerBullets m_playerBullets
		{
			private get;
			set;
		}
		
		[Inject]
		public RunnerPlayer m_player
		{
			private get;
			set;
		}
		
		public string ClickSound
		{
			get
			{ 
				return m_clickSound; 
			}
			
			set
			{
				m_clickSound = value;
			}
		}
		
		public bool Blocking
		{
			get
			{ 
				return m_blocking; 
			}
			
			set
			{
				m_blocking = value;
			}
		}
		
		public string PressedButton
		{
			get
			{
				return m_pressedButton;
			}
			
			set
			{
				m_pressedButton = value;
			}
		}
		
		public string SelectedItem
		{
			get
			{
				return m_selectedItem;
			}
			
			set
			{
				m_selectedItem = value;
			}
		}
		
		// Button handlers
		public event ButtonHandler Button1Pressed;
		public event ButtonHandler ButtonBuyPressed;
		public event ButtonHandler ButtonIconPressed;
		public event ButtonHandler Cancel;
		
		public override void Initialize() 
		{
			base.Initialize();
			
			m_stopwatch = new Stopwatch();
			CreateItemButtons();
			
			((TextPanel)m_widgets["coin_deposit"]).TextColor = Color.Red;
			m_selectionTexture = m_contentLoader.LoadBelbedorTexture2D("selection", "gui");
			
			// The selection frame sits on the first grid button until an item press moves it.
			m_selectedItem = "item_0";
		}
		
		private void CreateItemButtons()
		{
			SIPicture itemPanel = (SIPicture)m_widgets["item_panel"];
			
			float width = 0.13f;
			// Height is scaled by the GUI screen ratio from the width.
			float height = width * m_systemInfo.GuiScreenRatio();
			int numOfItems = 12;
			Vector2 sp = new Vector2(width, height);
			
			Vector2 panelSize = itemPanel.UpperRight - itemPanel.LowerLeft;
			
			// The leftover panel width is split into five equal gaps around four columns. For
			// example, panel width 1.0 minus 4 × 0.13 leaves 0.48, each gap is 0.096, and column
			// centres are 0.226 apart.
			float offsetX = panelSize.X - ((4.0f) * sp.X);
			offsetX /= 5.0f;
			float interX = offsetX + sp.X;
			
			// Rows are spaced the same way: three button heights and four equal gaps.
			float offsetY = panelSize.Y - ((3.0f) * sp.Y);
			offsetY /= 4.0f;
			float interY = offsetY + sp.Y;
			
			for(int i=0; i<numOfItems; ++i) 
			{
				// The layout is row-major from the lower-left corner: i = 5 gives row 1, col 1,
				// and item_0's centre is one gap plus half a button in from LowerLeft.
				int row = i/4;
				int col = i - row*4;
				
				Vector2 p1 = new Vector2(itemPanel.LowerLeft.X + (offsetX+sp.X/2.0f) + (col*interX), itemPanel.LowerLeft.Y + (offsetY+sp.Y/2.0f) + (row*interY));
				
				ItemButton button = new ItemButton(m_systemInfo);
				// Properties are injected before the button is configured and added.
				m_kernelWrapper.GetKernel().InjectProperties(button);
				button.SetCenterSize(p1.X, p1.Y, sp.X, sp.Y);
				button.Name = "item_"+i.ToString();
				button.TextOrientation = TextOrientation.Center;
				button.Font = "defaultFont"; 
				button.TextColor = Color.Black;
				button.Label = null;
				button.Enable = true;
				button.SetFontSize("S");
				button.Texture = m_contentLoader.LoadBelbedorTexture2D("menu/icon", "gui");
				
				// Names item_0 to item_11 become dictionary keys; Add throws ArgumentException if
				// a name already exists.
				m_buttons.Add(button.Name, button);
			}
		}

        public override void Update()
		{
			UpdateDialog();
			UpdateCoins();
		}
		
        public override void DrawWidgets() 
        {
        	base.DrawWidgets();
			
			// draw gun
			int gunLevel = System.Math.Min(34, m_dataProxy.GetRunnerShootLevel()+1);
			Vector2 iconCenter = m_buttons["item_0"].LowerLeft + (m_buttons["item_0"].UpperRight-m_buttons["item_0"].LowerLeft)*0.5f;
			
			Vector2 rectSize = (m_buttons["item_0"].UpperRight-m_buttons["item_0"].LowerLeft);

			if(gunLevel == 34)
			{
				rectSize *= 0.75f;
				m_sceneManager.DrawGameSpriteByWidthCentered(m_playerBullets.GetBulletTexture(gunLevel), iconCenter, rectSize.X);
			}
			
			else
			{
				iconCenter.Y -= 0.15f*rectSize.Y;
				m_sceneManager.DrawGameSpriteByWidthCentered(m_playerBullets.GetBulletTexture(gunLevel), iconCenter, rectSize.X);
			}
			
			// draw player
			gunLevel = System.Math.Min(34, m_dataProxy.GetRunnerHitboxLevel()+1);
			// The hitbox preview goes into item_1, shifted down like the lower gun levels.
			iconCenter = m_buttons["item_1"].LowerLeft + (m_buttons["item_1"].UpperRight-m_buttons["item_1"].LowerLeft)*0.5f;
			rectSize = (m_buttons["item_1"].UpperRight-m_buttons["item_1"].LowerLeft);
			iconCenter.Y -= 0.15f*rectSize.Y;
			
			m_player.DrawCollisionBox(iconCenter);
			
			if(m_selectedItem != null)
			{
				// m_selectedItem must be a key in m_buttons, or this indexer throws
				// KeyNotFoundException.
				m_sceneManager.GetSpriteBatch().Draw(m_selectionTexture, m_buttons[m_selectedItem].Rectangle, Color.White);
			}
        }
		
		public DialogResult UpdateDialog()
        {
			if(m_active == true) 
			{
				// While a press is pending, only the timer is checked and base.Update is skipped
				// until the result is finalized.
				if(m_stopwatch.IsRunning)
				{
					if(m_stopwatch.ElapsedMilliseconds > m_crossCheckTime)
					{
						m_stopwatch.Stop();
						FinalizeResult();
					}
				}
				
				else
				{
            		base.Update();
				}
			}
			
			else
			{
				// If the page was deactivated while still showing, this counts as a cancel.
				// Setting CANCEL first means Cancel fires only once.
				if(m_dialogResult == DialogResult.DISPLAY)
				{
					m_dialogResult = DialogResult.CANCEL;
				
					if(Cancel != null)
					{
						// Implicit cancels pass null, while the cancel button passes its own name.
						Cancel(null);
					}
				}
			}
			
			return m_dialogResult;
        }
		
		public void UpdateCoins()
		{
			int numOfCoins = m_dataProxy.GetNumOfCoins();
			
			((TextPanel)m_widgets["coin_deposit"]).Text = "Coins: " + numOfCoins.ToString();
			// The runner state's coin count is refreshed from the data proxy on every update.
			m_runnerState.NumOfCoins = numOfCoins;
		}

		public override void OnEnd()
		{
			m_stopwatch.Stop();
			
			// This is the same fallback as in UpdateDialog; whichever path runs first raises
			// Cancel, and the other sees CANCEL and does nothing.
			if(m_dialogResult == DialogResult.DISPLAY)
			{
				m_dialogResult = DialogResult.CANCEL;
			
				if(Cancel != null)
				{
					Cancel(null);
				}
			}
			
        }
		
		public override void ButtonClicked(string buttonName)
		{
			base.ButtonClicked(buttonName);
			
			if(m_clickSound != null)
			{
				m_soundManager.PlayEffect(m_clickSound);
			}
			
			// Cancel skips the stopwatch delay and resolves on the click.
			if(buttonName == "button_cancel")
			{
				m_dialogResult = DialogResult.CANCEL;
				
				if(Cancel != null)
				{
					Cancel("button_cancel");
				}
				
				m_active = false;
			}
			
			else
			{
				m_pressedButton = buttonName;
			
				// Reset before Start makes the delay count from this press, and a later press
				// replaces m_pressedButton.
				m_stopwatch.Reset();
				m_stopwatch.Start();
			
				m_buttons[buttonName].Selected = true; // visualize button press
			}
		}
		
		private void FinalizeResult()
		{
			// m_pressedButton must name an existing button, or this throws KeyNotFoundException.
			m_buttons[m_pressedButton].Selected = false; // visualize button press
			
			if(m_pressedButton == "button1")
			{
				m_dialogResult = DialogResult.BUTTON1;
			
				if(Button1Pressed != null)
				{
					Button1Pressed(m_pressedButton);
				}
				
				// Only button1 deactivates the page; buy and item presses leave it open.
				m_active = false; // lock all dialogs on Ok
			}
			
			else if(m_pressedButton == "buy_selected")
			{
				m_dialogResult = DialogResult.BUTTON_BUY;
			
				if(ButtonBuyPressed != null)
				{
					ButtonBuyPressed(m_pressedButton);
				}
			}
			
			else if(m_pressedButton.Contains("item"))
			{
				// An item press moves the selection frame but leaves m_dialogResult at DISPLAY.
				m_selectedItem = m_pressedButton;
				
				if(ButtonIconPressed != null)
				{
					ButtonIconPressed(m_pressedButton);
				}
			}	
		}
		
		public void ShowDialog()
		{
			m_dialogResult = DialogResult.DISPLAY;
			m_active = true;
			
			// Stopping the timer keeps a press from before reopening from being finalized
			// afterwards; the loop then clears every button's pressed look.
			m_stopwatch.Stop();
			
			List<string> buttons = m_buttons.Keys.ToList();
			
			foreach(string s in buttons)
			{
				m_buttons[s].Selected = false;
			}
		}
	}
}
