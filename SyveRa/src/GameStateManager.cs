using System;
using System.Collections.Generic;

namespace SyveRa
{
    /// <summary>
    /// Stack of game states; the top one is the active state. AddState suspends the top and
    /// starts the new one. A state ends by setting Active to false: the next UpdateStateManager
    /// pops it, ends it and continues the state below. The GUI manager's messages are drawn over
    /// the active state.
    /// </summary>
    public class GameStateManager : IGameStateManager
    {
        [Inject]
        public GuiManager m_guiManager { protected get; set; }

        private Stack<IGameState> m_states = new Stack<IGameState>();

        /// <summary>
        /// Set by the first AddState, so the game does not count as ended while it still loads.
        /// </summary>
        private bool m_stateAdded;

        public event Action OnUpdate;

        /// <summary>
        /// The state must be initialized by the caller. It is made active again, since a state
        /// that is added a second time ended by clearing Active.
        /// </summary>
        public void AddState(IGameState gameState)
        {
            if (m_states.Count > 0)
            {
                m_states.Peek().OnSuspend();
            }

            gameState.Active = true;
            m_states.Push(gameState);
            m_stateAdded = true;
            gameState.OnStart();
        }

        /// <summary>
        /// Pops at most one ended state per frame.
        /// </summary>
        public void UpdateStateManager()
        {
            if (m_states.Count > 0 && !m_states.Peek().Active)
            {
                m_states.Pop().OnEnd();

                if (m_states.Count > 0)
                {
                    m_states.Peek().OnContinue();
                }
            }
        }

        public void UpdateActiveState()
        {
            if (OnUpdate != null)
            {
                OnUpdate();
            }

            if (m_states.Count > 0)
            {
                m_states.Peek().Update();
            }
        }

        public void DrawActiveState()
        {
            if (m_states.Count > 0)
            {
                m_states.Peek().Draw();
            }

            m_guiManager.Draw();
        }

        public void ReloadActiveState()
        {
            if (m_states.Count > 0)
            {
                m_states.Peek().Reload();
            }
        }

        /// <summary>
        /// Ends the active state the way states end themselves; UpdateStateManager pops it.
        /// </summary>
        public void EndState()
        {
            if (m_states.Count > 0)
            {
                m_states.Peek().Active = false;
            }
        }

        public bool AllStatesEnded()
        {
            return m_stateAdded && m_states.Count == 0;
        }

        public IGameState GetActiveState()
        {
            if (m_states.Count > 0)
            {
                return m_states.Peek();
            }

            return null;
        }

        public void DisplayMessage(TimedMessage m, string s)
        {
            m_guiManager.DisplayMessage(m, s);
        }

        public void DisplayMessage(string s)
        {
            m_guiManager.DisplayMessage(s);
        }
    }
}
