/*
 * Plays the game-over cutscene inside a level. On entry it pauses game time, records the start
 * time and plays a sound. Draw grows a two-frame animated image from the centre, and Update
 * switches the level to its GameOver substate once enough time has passed.
 */
using Microsoft.Xna.Framework;
using SyveRa;

namespace LorraDor
{
	public class GameOverCutsceneState : GameSubState
	{
        /// <summary>
        /// In the units of GetTotalGameTime, the same units Draw divides by 2500.
        /// </summary>
        const float m_duration = 6500;

		[Inject]
		public ISysIndependent m_sysIndependent { protected get; set; }

		[Inject]
		public IGameTime m_gameTime { private get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { protected get; set; }

        [Inject]
        public ISceneManager m_sceneManager { protected get; set; }

        [Inject]
        public ISoundManager m_soundManager { protected get; set; }

		[Inject]
		public ISongManager m_songManager { protected get; set; }

        private LevelState m_level;
        private float m_startTime;

        private BelbedorTexture2D m_texture;

		public override void Initialize (IGameState parent)
		{
			base.Initialize (parent);
            // The cast assumes the parent is a LevelState; Update needs it to switch substate.
            m_level = (LevelState)parent;

			m_name = "GameOverCutscene";

            m_texture = m_contentLoader.LoadBelbedorTexture2D("menu/game_over_1", "gui");
            m_texture.SetAnimated(m_gameTime, 10);
            m_texture.GuiMode = true;
            m_texture.AddAnimationTexture(m_contentLoader.LoadBelbedorTexture2D("menu/game_over_2", "gui"));
		}

		public override void OnEnter ()
		{
            m_gameTime.Pause();
            m_startTime = m_gameTime.GetTotalGameTime();
            m_soundManager.PlayEffect(@"sounds/game_over");
		}

        public override void Update()
        {
            float diff = m_gameTime.GetTotalGameTime() - m_startTime;
            if (diff >= m_duration)
            {
                m_level.SetSubState("GameOver");
            }
        }

        private float m_width = 0.3f;

		public override void Draw ()
		{
            float diff = m_gameTime.GetTotalGameTime() - m_startTime;
            // The image widens linearly over the first 2500 units and then stays full size: at
            // 1250 the factor is 0.5, so the drawn width is 0.3 × 0.5 = 0.15.
            float width = MathHelper.Clamp(diff / 2500.0f, 0, 1);

            m_sceneManager.DrawGuiSpriteByWidthCentered(m_texture, new Vector2(0.5f, 0.5f), m_width * width);
		}
    }
}
