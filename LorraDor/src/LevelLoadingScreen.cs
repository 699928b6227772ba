/*
 * Loading screen page that shows a level header picture, a progress bar whose width follows the
 * load progress, and a randomly chosen gameplay tip. Initialize loads the four header textures,
 * turns the bar widget's texture into an animation, and fills the tip list. Reset must be called
 * before each load to pick a first tip and show the tip widgets again. Draw is then called
 * repeatedly with the level index and a progress fraction: it hides the tips for level 0, swaps to
 * a new tip once progress passes one half, and resizes the bar before drawing all widgets in the
 * gui batch.
 */
using System;
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{
	public class LevelLoadingScreen : MenuPageState
	{
		/// <summary>
		/// Indexed directly by the level passed to Draw, so 0 to 3 are the only levels Draw can
		/// take without going out of range.
		/// </summary>
		private BelbedorTexture2D[] m_loadLevelTextureHeader;
		private BelbedorTexture2D m_barTexture;
		private SIPicture m_loadingBarPictureWidget;
		/// <summary>
		/// Full-size bar rectangle captured once. Draw always scales from this copy, so repeated
		/// calls don't shrink the bar cumulatively.
		/// </summary>
		private Rectangle m_barOriginalRect;
		private string[] m_loadingTips;
		private int m_tipId;
		private SyveRa.Random m_rand;
		/// <summary>
		/// Set once the mid-load tip swap has happened, so the swap occurs at most once between
		/// Resets.
		/// </summary>
		private bool m_tipUpdate;

		[Inject]
		public IGameTime m_gameTime { private get; set; }

		public override void Initialize ()
		{
			base.Initialize ();
			m_rand = new SyveRa.Random ();
			m_loadingBarPictureWidget = (SIPicture)m_widgets ["loading_bar"];
			m_loadLevelTextureHeader = new BelbedorTexture2D[4];
			m_loadLevelTextureHeader [0] = m_contentLoader.LoadBelbedorTexture2D ("menu/loading_screen_levels_0", "gui");
			m_loadLevelTextureHeader [1] = m_contentLoader.LoadBelbedorTexture2D ("menu/loading_screen_levels_1", "gui");
			m_loadLevelTextureHeader [2] = m_contentLoader.LoadBelbedorTexture2D ("menu/loading_screen_levels_2", "gui");
			m_loadLevelTextureHeader [3] = m_contentLoader.LoadBelbedorTexture2D ("menu/loading_screen_levels_3", "gui");
			// The bar widget's own texture object is changed in place, so the three frames
			// appended below become part of the picture the widget draws, cycled at the rate
			// passed to SetAnimated.
			m_barTexture = m_loadingBarPictureWidget.Texture;
			m_barTexture.SetAnimated (m_gameTime, 15);
			m_barTexture.GuiMode = true;
			m_barTexture.AddAnimationTexture (m_contentLoader.LoadBelbedorTexture2D ("menu/loading_bar_2", "gui"));
			m_barTexture.AddAnimationTexture (m_contentLoader.LoadBelbedorTexture2D ("menu/loading_bar_3", "gui"));
			m_barTexture.AddAnimationTexture (m_contentLoader.LoadBelbedorTexture2D ("menu/loading_bar_4", "gui"));
			// Taken from the layout's widget, so this holds the width the bar shows at full
			// progress.
			m_barOriginalRect = m_loadingBarPictureWidget.Rectangle;
			((SIPicture)m_widgets["text_panel"]).TextureColor = Color.White * 0.8f;
			// UpdateTip picks from this array by index, so adding or removing entries changes the
			// range of the random pick without any other edits.
			m_loadingTips = new String[]{
				"Did you find the hidden ship in level 2 yet?",
				"Don't panic when the screen is full of bullets, find your inner Zen and keep focused on the bullets that are actually directed at you.",
				"You get an additional ship at 20 mio points.",
				"The boss fights are easier on a low Multiplier, but you will score less.",
				"Activating the Voltage Burst clears all enemy bullets. Use it in dangerous situations.",
				"Nikola Tesla was not only a famous scientist, but also a flying ace. So live up to his name!",
				"Finishing a level wihtout losing any life gives you a NoMissBonus at the end.", 
				"Did you know that tesla (symbol T) is the unit for magnetic-field strength?",
				"T = (V*V)/(m*m)  [T = tesla, V = volt, m = meter]",
				"The strength of earth's magnetic field is 0.000031 tesla.",
				"The magnetic strength of your laser in Voltage Burst mode is 1700 tesla.",
				"If you crash your ship the Multiplier will decrease by 300.",
				"You don't need to touch onto the ship to move it. You can touch anywhere on the screen.",
				"Canceling bullets on max Multiplier increases your score.",
				"Only the green spot in the center of your ship is vulnerable. That's your hitbox.",
				"If the game is too difficult to clear, you can buy a Continue from Dr. Mabuse.",
				"When you beat your friends' highscores it is socially acceptable to mock them.",
				"Loading screen tips are not always useful. Q. E. D.",
				"Dying too often? Try harder!",
				"Collect blue voltage items to fill your voltage meter...",
				"If you have trouble with a particular bullet pattern save a Voltage Burst for that spot.",
				"The higher your multiplier, the more aggressive the enemies attack you.",
				"More enemies will appear on a high multiplier.",
				"Each canceled bullet increases the Multiplier by one. Canceling lots of bullets at once is crucial for scoring.",
				"You hardly score much if you don't cancel bullets by activating Voltage Burst.",
				"Tap the screen with a 2nd finger to activate Voltage Burst.",
				"You get additional Credits by sending a Credit to your friends via Facebook.",
				"Crashing into small enemy ships won't hurt you. Avoid collision with anything that's bigger than you though!",
				"When you die with no Voltage Burst left you get one full unit after respawn.",
				"Memorizing the stage layout and attack patterns gives you a big advantage.",
				"Look out for enemies that generate big bullet clusters and use Voltage Burst to cancel them all.",
				"The more bullets you cancel at once, the higher the Multiplier.",
				"The Multiplier slowly decreases over time. Except during boss battles.",
				"Sometimes it's better to not kill enemies at once but wait for them to generate many bullets, then cancel them with Voltage Burst.",
				"Dr. Mabuse thinks that you will never beat the third boss on max Multiplier. Proof him wrong!",
				"Killing mid bosses faster will cause additional enemies to spawn.",
				"Knowing a path or a route through a level makes survival and scoring easier",
				"After being more confident in surviving focus on maximizing score and multiplier by canceling many bullets with Voltage Burst.",
				"Every destroyed enemy's score gets multiplied by your Multiplier. Surprising, isn't it?",
				"Sticking to the bottom of the screen is not a bad idea. Sometimes though it's better to look for other safe spots.",
				"Strategy against aimed bullets: Stay still in one place and just move in little increments at a time.",
				"Never let the bullets push you into a corner, keep looking for gaps to switch sides before you end up cornered.",
				"The Multiplier maxes out at 999.",
				"Dr. Mabuse received a medical degree in hypnotism.",
				"Tesla coils are used to power some of Dr. Mabuse's ships. How ironic is that?",
				"As a child Dr. Mabuse was often in a bad mood.",
				"When Nikola Tesla invented the Death-Ray Dr. Mabuse was tapping his phone and reading his electromails.",
				"Dr. Mabuse designed some of his bosses after blueprints he stole from Tesla's safe.",
				"Dr. Mabuse's favorite animal is the spider... and the octopus",
				"You wouldn't believe how many „honorable“ politicians are in fact Dr. Mabuse's henchmen.",
				"Nikola Tesla once defeated a whole army of Dr. Mabuse's footsoldiers only equipped with a screwdriver.",
				"The mabuse [mab] is a unit law enforcers use to meassure crime activity in a city.",
				"As Nikola Tesla finished building Wardenclyffe Tower Dr. Mabuse turned green with envy.",
				"As a student Dr. Mabuse was often seen studying the Necronomicon.",
				"Dr. Mabuse's favorite pastime is watching mermaid-wrestling in Coney Island.",
				"The end of level bonus is the only score that's independent from the Multiplier.",
				"The higher the Multiplier, the faster is it's decrease rate.",
				"Lord Orglmaster is your first boss, his name struck fear into a great many souls.",
				"Your second boss is Dr. Hypnogrid, he prescribes MADNESS!",
				"The third boss has no name as it is pure energy. You don't have to consist of solid matter to be deadly as fudge."
			};
		}

		public override void Reset ()
		{
			// Clearing the flag arms the one-time tip swap in Draw for the coming load.
			m_tipUpdate = false;
			// Reset then enables both tip widgets, undoing the hiding that Draw does for level 0.
			UpdateTip ();
			((TextPanel)m_widgets ["tips"]).Enable = true;
			((SIPicture)m_widgets ["text_panel"]).Enable = true;
		}

		/// <summary>
		/// Writes the chosen string straight into the tips text panel, so the new text appears on
		/// the next draw.
		/// </summary>
		public void UpdateTip() 
		{
			// Picks a tip index from 0 to Length - 1 using the SyveRa random generator.
			m_tipId = m_rand.Next (0, m_loadingTips.Length - 1);
			((TextPanel)m_widgets["tips"]).Text = m_loadingTips [m_tipId];
		}
		public void Draw(int level, float progress)
		{
			// Level 0 hides the tip panel and its background on every call. They stay hidden until
			// the next Reset.
			if (level == 0) 
			{
				((TextPanel)m_widgets ["tips"]).Enable = false;
				((SIPicture)m_widgets ["text_panel"]).Enable = false;
			} else if (progress > 0.5f && m_tipUpdate == false)
			{
				// With the flag unset, the first frame past half progress, for example at 0.51,
				// draws a fresh random tip, which may repeat the current one. Later frames skip
				// this branch.
				UpdateTip ();
				m_tipUpdate = true;
			}
			((SIPicture)m_widgets["header"]).Texture = m_loadLevelTextureHeader[level];
			// Rectangle is a struct, so pos is a copy and the stored original stays untouched.
			Rectangle pos = m_barOriginalRect;
			// The cast truncates toward zero. A 400-pixel bar at progress 0.25 becomes 100 wide,
			// and at 0.999 it becomes 399.
			pos.Width = (int)(pos.Width * progress);
			m_loadingBarPictureWidget.Rectangle = pos;
			// The base widget drawing runs inside the gui batch opened here and closed right
			// after.
			m_sceneManager.StartBatch ("gui");
			base.Draw ();
			m_sceneManager.EndBatch ();
		}
	}
}
