/*
 * Builds a menu page from a LayoutPage description and routes its input. Initialize(layoutPage,
 * profile) stores the layout and works out the page's normalized bounds and pixel rectangle. It
 * then creates touch buttons, pictures and text panels, keyed by their layout names. Each frame,
 * Update passes Back presses and single touches to the BackButtonAction and ButtonClicked hooks,
 * but only while no message dialog is open. Draw renders everything into the shared "default"
 * sprite batch. ItemListDialog and ItemCheckListDialog build a modal OK/Cancel list and a ten-item
 * checklist with a check-all box on the same button routing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace SyveRa
{	
	public class MenuPageState : GameState
	{	
		protected BelbedorTexture2D m_bgTexture;
		
		protected Vector2 m_lowerLeft;
		protected Vector2 m_upperRight;
		protected Rectangle m_rectangle;
		private int m_width;
		private int m_height;	
		
		/// <summary>
		/// Touch count seen in the previous Update; reset to 1 on start and after a button press.
		/// </summary>
		private int m_prevTouchCount = 1;
		
		/// <summary>
		/// While true, a held Back press is ignored. Update clears it only after a frame with Back
		/// up and no dialog open, so one physical press fires BackButtonAction at most once. It
		/// also stops a page that just started or resumed from reacting to a press still held from
		/// the previous page.
		/// </summary>
		protected bool m_waitBackButton = true;
						
		protected LayoutPage m_layoutPage;
		protected LayoutProfile m_layoutProfile;
		
		public BelbedorTexture2D BackgroundTexture { get { return m_bgTexture; } set { m_bgTexture = value; } }
		
		[Inject]
		public ISystemInfo m_systemInfo { protected get; set; }
		
		[Inject]
		public NinjectKernelWrapper m_kernelWrapper { protected get; set; }
		
		[Inject]
		public ITouchInput m_touchInput { protected get; set; }
		
		public Vector2 LowerLeft { get { return m_lowerLeft; } set { m_lowerLeft = value; } }
		public Vector2 UpperRight { get { return m_upperRight; } set { m_upperRight = value; } }
		public Rectangle Rectangle { get { return m_rectangle; } }
		
		public Dictionary<string, TouchRectButton> Buttons { get { return m_buttons; } set { m_buttons = value; } }
		public Dictionary<string, IWidget> Widgets { get { return m_widgets; } set { m_widgets = value; } }
		
		protected Dictionary<string, TouchRectButton> m_buttons = new Dictionary<string, TouchRectButton>();
		protected Dictionary<string, IWidget> m_widgets = new Dictionary<string, IWidget>();
		
		/// <summary>
		/// Empties the page so Initialize can rebuild it, and refreshes the cached GUI screen size;
		/// m_systemInfo must already be injected.
		/// </summary>
		public void Clear()
		{
			m_buttons.Clear();
			m_widgets.Clear(); 
			m_bgTexture = null;
			m_layoutPage = null;

			m_width = m_systemInfo.GuiScreenWidth;
			m_height = m_systemInfo.GuiScreenHeight;
		}
		
		/// <summary>
		/// The layout must be stored first, because SetCenterSize and the parameterless Initialize
		/// both read it, and Initialize returns early when it is null.
		/// </summary>
		public void Initialize(LayoutPage layoutPage, LayoutProfile layoutProfile)
		{
			m_layoutPage = layoutPage;
			m_layoutProfile = layoutProfile;
			
			// Position is the page centre and Size its full extent, in the normalized space that
			// RecalcRectangle scales by screen size.
			SetCenterSize(m_layoutPage.Position.X, m_layoutPage.Position.Y, 
						  m_layoutPage.Size.X, 	   m_layoutPage.Size.Y);
																	   
			Initialize();
		}
		
		public override void Initialize()
		{
			if (m_layoutPage == null) 
			{	
				return;
			}
			
			if (!String.IsNullOrEmpty(m_layoutPage.BackgroundTexture))
			{ 
				// The texture is loaded only when the layout names one; otherwise m_bgTexture
				// stays as it was (null after Clear) and Draw skips it.
				m_bgTexture = m_contentLoader.LoadBelbedorTexture2D(m_layoutPage.BackgroundTexture, "gui");
				m_bgTexture.LayerDepth = 0.1f;
			}
			
			m_name = m_layoutPage.Name;
			
			// Lower-left corner of the page in normalized units, used as the origin for relative
			// widgets; for example, position (0.5, 0.5) and size (0.4, 0.2) give (0.3, 0.4).
			Vector2 pageLowerLeft = m_layoutPage.Position - m_layoutPage.Size * 0.5f;
			
			foreach (LayoutButton lb in m_layoutPage.Buttons)
			{
				// Disabled buttons are never created, so they are neither drawn nor clickable.
				if (!lb.Enable) continue;
	
				TouchRectButton b = new TouchRectButton(lb, m_layoutProfile, m_contentLoader, m_systemInfo, m_touchInput);
				// The constructor arguments don't fill the [Inject] properties, so the kernel
				// injects them right after construction.
				m_kernelWrapper.GetKernel().InjectProperties<TouchRectButton>(b);

				if (m_layoutPage.RelativeWidgets) 
				{
					b.SetRelativeToParent(m_layoutPage.Size, pageLowerLeft);
				}
					    				
				// Indexer assignment: a later button with the same name replaces the earlier one
				// instead of throwing.
				m_buttons[lb.Name] = b;
			}
			
			foreach (LayoutPicture lpc in m_layoutPage.Pictures)
			{
				SIPicture pc = new SIPicture(lpc, m_contentLoader, m_systemInfo);
				m_kernelWrapper.GetKernel().InjectProperties<SIPicture>(pc);
				
				if (m_layoutPage.RelativeWidgets)
				{
					pc.SetRelativeToParent(m_layoutPage.Size, pageLowerLeft);
				}
				
				// Pictures and text panels share m_widgets, so a picture and a panel with the same
				// name overwrite each other.
				m_widgets[lpc.Name] = pc as IWidget;
			}
			
			foreach (LayoutTextPanel lt in m_layoutPage.TextPanels)
			{
				TextPanel p = new TextPanel(lt, m_layoutProfile, m_contentLoader, m_systemInfo);
				m_kernelWrapper.GetKernel().InjectProperties<TextPanel>(p);
				
				if (m_layoutPage.RelativeWidgets)
				{
					p.SetRelativeToParent(m_layoutPage.Size, pageLowerLeft);
				}
				
				m_widgets[lt.Name] = p as IWidget;
			}
		}
		
		public override void OnStart()
		{
			m_waitBackButton = true;
			m_prevTouchCount = 1;
		}

		public override void OnEnd()
		{
		}

		public override void Reload()
		{
		}
		
		/// <summary>
		/// A resumed page must first see Back released before it reacts to a new press.
		/// </summary>
		public override void OnContinue()
		{
			m_waitBackButton = true;
		}

		public override void OnSuspend()
		{
		}
		
		/// <summary>
		/// Takes a centre point and a full size. For example, (0.5, 0.5, 0.4, 0.2) gives lowerLeft
		/// (0.3, 0.4) and upperRight (0.7, 0.6).
		/// </summary>
		public void SetCenterSize(float xPosition, float yPosition, float width, float height)
		{
			float width2 = width * 0.5f;
			float height2 = height * 0.5f;
			
			m_lowerLeft =  new Vector2(xPosition - width2, yPosition - height2);
			m_upperRight = new Vector2(xPosition + width2, yPosition + height2); 
			
			RecalcRectangle();
		}
		
		/// <summary>
		/// Adding 0.5 before the int cast rounds non-negative values to the nearest pixel. On an
		/// 800x480 GUI screen, the example bounds give the rectangle (240, 192, 320, 96). The
		/// LowerLeft and UpperRight setters don't call this, so call it after using them.
		/// </summary>
		public void RecalcRectangle()
		{				
			Vector2 virtualScreenSize = m_systemInfo.GuiScreenSize;
						
			m_rectangle = new Rectangle(
					(int) (m_lowerLeft.X * virtualScreenSize.X + 0.5f),
					(int) (m_lowerLeft.Y * virtualScreenSize.Y + 0.5f),
					(int) ((m_upperRight.X - m_lowerLeft.X) * virtualScreenSize.X + 0.5f),
					(int) ((m_upperRight.Y - m_lowerLeft.Y) * virtualScreenSize.Y + 0.5f)
					);
		}
		
		public override void Update()
		{	
			base.Update();
			
			bool backButton = false;
			
			if (m_systemInfo.PlatformType == PlatformType.ANDROID) 
			{
				GamePadState state = GamePad.GetState(PlayerIndex.One);
				GamePadButtons buttons = state.Buttons;
				
				backButton = (buttons.Back == ButtonState.Pressed);
			} 
			else if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
			{
				backButton = true;
			}
			
			if (backButton)
			{
				// Acts on the press edge only: setting m_waitBackButton before BackButtonAction
				// makes a held Back fire once.
				if (!m_waitBackButton && (m_messageDialogState.Count == 0))
				{
					m_waitBackButton = true;
					BackButtonAction();
				}
			}
			else
			{
				// Kept while a dialog is open: a Back that closes it in this frame's base.Update
				// must not act on this page too.
				m_waitBackButton = (m_messageDialogState.Count > 0);
			}
			
			// Buttons react only to single-finger touch events while no dialog is open. The first
			// pressed button in dictionary order wins, and the early return skips the touch-count
			// update below.
			if (m_messageDialogState.Count == 0 && m_touchInput.TouchCount == 1 && m_touchInput.TouchEvent)
			{
				foreach (KeyValuePair<string, TouchRectButton> kvp in m_buttons)
				{
					TouchRectButton b = kvp.Value;
					
					if (b.IsPressed())
					{
						m_prevTouchCount = 1;
						// A Back press held during the click is then ignored until it is released.
						m_waitBackButton = true;
						ButtonClicked(kvp.Key);
						return;
					}
				}
			}
			
			m_prevTouchCount = m_touchInput.TouchCount;	
		}
		
		/// <summary>
		/// By default, closes the page by deactivating it. SyveRaGame.OnBackKey also calls this
		/// directly on the innermost dialog.
		/// </summary>
		public virtual void BackButtonAction()
		{
			Active = false;
		}
		
		public virtual void ButtonClicked(String buttonName)
		{	
		}

		public override void Draw()
		{						
			// Remembers whether a caller already opened a batch, so this method ends only a batch
			// it started itself and nested drawing shares the parent's batch.
			bool batchOpen = m_sceneManager.BatchOpen;
			
			if (!batchOpen)
			{	
				m_sceneManager.StartBatch("default");
			}
				
			if (m_bgTexture != null && m_bgTexture.Texture != null)
			{
				m_sceneManager.GetSpriteBatch().Draw(m_bgTexture, m_rectangle, Color.White);
			}
			
			// Items are submitted to the batch in this order: background, pictures and text
			// panels, buttons, DrawWidgets extras, then base drawing.
			foreach (KeyValuePair<string, IWidget> kv in m_widgets)
			{
				IWidget p = kv.Value;
				p.Draw(m_sceneManager.GetSpriteBatch());		
			}
			
			foreach (KeyValuePair<string, TouchRectButton> kv in m_buttons)
			{
				TouchRectButton b = kv.Value;
				b.Draw(m_sceneManager.GetSpriteBatch());
			}
			
			DrawWidgets();
			
			base.Draw();
			
			if (!batchOpen)
			{	
				m_sceneManager.EndBatch();
			}
		}	
		
		public virtual void DrawWidgets()
		{	
		}
	}
	
	/// <summary>
	/// ShowDialog sets the result to DISPLAY and activates the dialog. button_ok and button_cancel
	/// record a result, raise their event and deactivate it, while button_up and button_down only
	/// raise events. A close by any other route is reported as CANCEL.
	/// </summary>
	public class ItemListDialog : MenuPageState
	{
		public enum DialogResult
		{
			OK,
			CANCEL,
			DISPLAY
		}
		
		public delegate void ButtonHandler(object o, EventArgs e);
		
		protected DialogResult m_dialogResult;
		protected string m_pressedButton;
		
		protected bool m_blocking = true;
		
		public bool Blocking { get { return m_blocking; } set { m_blocking = value; } }
		
		public event ButtonHandler ButtonOKPressed;
		public event ButtonHandler ButtonUpPressed;
		public event ButtonHandler ButtonDownPressed;
		public event ButtonHandler Cancel;
		
		public override void Initialize()
		{
			base.Initialize();
		}
		
		/// <summary>
		/// Replaces MenuPageState.Update, so input is processed only through UpdateDialog and only
		/// while the dialog is active.
		/// </summary>
		public override void Update()
		{
			UpdateDialog();
		}
		
		/// <summary>
		/// Only slots 0 to 9 are accepted, mapping to widgets item_0 to item_9; the named widget
		/// must exist and be a TextPanel for the cast to succeed.
		/// </summary>
		public virtual void SetItem(String text, int itemNumer)
		{
			if (itemNumer < 0 || itemNumer > 9) return;
			
			String widgetName = "item_" + itemNumer.ToString();
			
			((TextPanel)m_widgets[widgetName]).Text = text;
		}
		
		/// <summary>
		/// Returns the current result. If the dialog was deactivated while still at DISPLAY (for
		/// example by BackButtonAction), it becomes CANCEL and Cancel is raised; after that the
		/// check no longer matches, so this happens once.
		/// </summary>
		public DialogResult UpdateDialog()
		{			
			if (m_active)
			{
				base.Update();
			}
			else if (m_dialogResult == DialogResult.DISPLAY)
			{
				m_dialogResult = DialogResult.CANCEL;
				if (Cancel != null) Cancel(this, null);
			}
			
			return m_dialogResult;
		}
		
		/// <summary>
		/// Same DISPLAY-to-CANCEL conversion for a state that ends without any button being
		/// pressed.
		/// </summary>
		public override void OnEnd()
		{
			if (m_dialogResult == DialogResult.DISPLAY)
			{
				m_dialogResult = DialogResult.CANCEL;
				if (Cancel != null) Cancel(this, null);
			}
		}
		
		public override void ButtonClicked(String buttonName)
		{
			base.ButtonClicked(buttonName);
			
			if (buttonName == "button_ok")
			{
				m_pressedButton = buttonName;
				m_dialogResult = DialogResult.OK;
				// The event fires before m_active is cleared, so handlers still see the dialog
				// active.
				if (ButtonOKPressed != null) ButtonOKPressed(this, null);				
				m_active = false;
			}
			
			if (buttonName == "button_cancel")
			{
				m_pressedButton = buttonName;
				m_dialogResult = DialogResult.CANCEL;
				if (Cancel != null) Cancel(this, null);
				m_active = false;
			}
			
			if (buttonName == "button_up") 
			{
				m_pressedButton = buttonName;
				if (ButtonUpPressed != null) ButtonUpPressed(this, null);
			}
			
			if (buttonName == "button_down")
			{
				m_pressedButton = buttonName;
				if (ButtonDownPressed != null) ButtonDownPressed(this, null);
			}
		}
		
		/// <summary>
		/// Resetting the result to DISPLAY here is what lets UpdateDialog and OnEnd recognise a
		/// later close as a cancel.
		/// </summary>
		public void ShowDialog()
		{
			m_dialogResult = DialogResult.DISPLAY;
			m_active = true;
		}
	}
	
	public class ItemCheckListDialog : ItemListDialog
	{
		public delegate void CheckboxHandler(object o, CheckEventArgs e);
		
		public event CheckboxHandler CheckChanged;
		
		/// <summary>
		/// Index of the check-all box; m_itemChecked holds ten items plus this slot, which gives 11
		/// entries.
		/// </summary>
		const int CheckAll = 10;
		private bool[] m_itemChecked;
		
		private BelbedorTexture2D m_checkTexture;
		
		public BelbedorTexture2D CheckTexture { get { return m_checkTexture; } set { m_checkTexture = value; } }
		
		public ItemCheckListDialog() : base() 
		{
			m_itemChecked = new bool[11];
			for (int i=0; i<11; ++i) m_itemChecked[i] = false;
		}
		
		/// <summary>
		/// Sets the flag and swaps the button texture between m_checkTexture and none. For
		/// CheckAll, it recurses over items 0 to 9 and then updates check_all. id must be 0 to 10,
		/// and the matching button must exist.
		/// </summary>
		public void SetChecked(int id, bool isChecked)
		{			
			m_itemChecked[id] = isChecked;
			
			String checkboxName = "check_" + id.ToString();
			
			if (id == CheckAll)
			{
				checkboxName = "check_all";
				for (int i=0; i<CheckAll; ++i) SetChecked(i, isChecked);				
			}
			
			if (isChecked)
			{
				m_buttons[checkboxName].Texture = m_checkTexture;
			}
			else
			{
				m_buttons[checkboxName].Texture = null;
			}
		}
		
		/// <summary>
		/// Returns -1 for buttons that aren't checkboxes, such as button_ok.
		/// </summary>
		protected int GetCheckboxId(String buttonName)
		{
			switch (buttonName)
			{
			case "check_all": return CheckAll;
			case "check_0": return 0;
			case "check_1": return 1;
			case "check_2": return 2;
			case "check_3": return 3;
			case "check_4": return 4;
			case "check_5": return 5;
			case "check_6": return 6;
			case "check_7": return 7;
			case "check_8": return 8;
			case "check_9": return 9;
			default: return -1;
			}
		}
		
		public override void ButtonClicked(String buttonName)
		{
			base.ButtonClicked(buttonName);
			
			int checkboxNumber = GetCheckboxId(buttonName);
			
			// Toggles the box; for example, clicking a cleared check_all sets all 11 flags and
			// raises CheckChanged once, with id 10 and true.
			if (checkboxNumber != -1)
			{
				// swap checkbox
				
				if (m_itemChecked[checkboxNumber]) 
				{
					SetChecked(checkboxNumber, false);
				}
				else
				{
					SetChecked(checkboxNumber, true);
				}
				
				if (CheckChanged != null) CheckChanged(this, new CheckEventArgs(checkboxNumber, m_itemChecked[checkboxNumber]));
			}
		}
	}
}
