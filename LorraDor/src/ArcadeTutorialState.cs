/*
 * Shows four full-screen tutorial images, one at a time, as a sub-state of a parent game state.
 * OnEnter loads them into the "tutorial" content group and starts at the first page, and OnLeave
 * unloads that group. Update moves to the next image on each touch event, and Draw renders the
 * current image centred. A touch on the last image disables the sub-state and, if the parent is a
 * LevelState, calls its FinishLoading.
 */
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
    public class ArcadeTutorialState : GameSubState
    {
        [Inject]
        public ITouchInput m_touchInput { protected get; set; }
        [Inject]
        public ISceneManager m_sceneManager { protected get; set; }

        private const int m_numOfPages = 4;
        private BelbedorTexture2D[] m_tutorialPages;
        private int m_currentPage;

        public override void Initialize(IGameState parent)
        {
            base.Initialize(parent);
            m_name = "Tutorial";
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // The array is rebuilt on every entry because OnLeave unloads the whole "tutorial"
            // group.
            m_tutorialPages = new BelbedorTexture2D[m_numOfPages];
            m_tutorialPages[0] = m_contentLoader.LoadBelbedorTexture2D("tutorial_1_1", "tutorial");
            m_tutorialPages[1] = m_contentLoader.LoadBelbedorTexture2D("tutorial_1_2", "tutorial");
            m_tutorialPages[2] = m_contentLoader.LoadBelbedorTexture2D("tutorial_1_3", "tutorial");
            m_tutorialPages[3] = m_contentLoader.LoadBelbedorTexture2D("tutorial_1_4", "tutorial");
            m_currentPage = 0;
        }

        public override void OnLeave()
        {
            base.OnLeave();
            m_contentLoader.UnloadTextures("tutorial");
        }

        public override void Update()
        {
            base.Update();

            // Go to next tutorial when previous one is clicked or touched
            if (m_touchInput.TouchEvent)
            {
                // On the last page (index 3) a touch closes the tutorial instead of advancing, so
                // m_currentPage stays within 0..3 for Draw.
                if (m_currentPage == m_numOfPages - 1)
                {
                    // Leave tutorial
                    m_parentState.DisableSubState();
                    if (m_parentState is LevelState)
                    {
                        (m_parentState as LevelState).FinishLoading();
                    }
                }
                else
                {
                    m_currentPage++;
                }
            }
        }

        public override void Draw()
        {
            base.Draw();

            m_sceneManager.DrawGuiSpriteByWidthCentered(m_tutorialPages[m_currentPage], new Vector2(0.5f, 0.5f), 1.0f);
        }
    }
}
