/*
 * Base for game screens that pass each frame to one active sub state and then to a stack of
 * message dialogs. Sub states are registered by name and switched with enter and leave callbacks.
 * Update and Draw forward to the active sub state first and then to the dialog on top of the
 * stack. A dialog becomes current when assigned through MessageDialogState, is updated and drawn
 * while its Active flag is set, and is popped with OnEnd once that flag clears. The content loader
 * and scene manager arrive by property injection and are used only for the optional gray layer
 * behind dialogs.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    public abstract class GameState : IGameState
    {
        protected string m_name;

        protected IntProperty m_levelIdProp;

        protected IGameState m_followUpState;

        protected bool m_hasStarted;

        protected BelbedorTexture2D m_grayOutBackground;

        /// <summary>
        /// Key of the current sub state in m_subStates, or null when none is active; Update, Draw
        /// and GetSubState look it up with the indexer, so a name that was never registered throws
        /// KeyNotFoundException there.
        /// </summary>
        protected string m_activeSubState;

        private Dictionary<string, IGameSubState> m_subStates = new Dictionary<string, IGameSubState>();

        [Inject]
        public IContentLoader m_contentLoader { protected get; set; }

        [Inject]
        public IGraphicsDeviceWrapper m_graphicsWrapper { protected get; set; }

        [Inject]
        public ISceneManager m_sceneManager { protected get; set; }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public int LevelId
        {
            get { return m_levelIdProp.Value; }
            set { m_levelIdProp.Value = value; }
        }

        public IGameState FollowUpState
        {
            get { return m_followUpState; }
            set { m_followUpState = value; }
        }

        protected bool m_active = true;

        public bool Active
        {
            get { return m_active; }
            set { m_active = value; }
        }


        /// <summary>
        /// Dialogs stack up: only the top one is updated or drawn, and the one below becomes
        /// current again once the top is popped.
        /// </summary>
        protected Stack<IGameState> m_messageDialogState = new Stack<IGameState>();

        public IGameState MessageDialogState
        {
            get
            {
                if (m_messageDialogState.Count > 0) return m_messageDialogState.Peek();
                return null;
            }

            set
            {
                // Each assignment pushes, so assigning twice stacks two dialogs instead of
                // replacing the first.
                m_messageDialogState.Push(value);
            }
        }

        public void PopMessageDialog()
        {
            // Unlike the pop in Update, this removes the top dialog without calling its OnEnd; on
            // an empty stack it does nothing.
            if (m_messageDialogState.Count > 0) m_messageDialogState.Pop();
        }

        public string ActiveSubState { get { return m_activeSubState; } }

        public void AddSubState(IGameSubState subState)
        {
            // Dictionary.Add throws ArgumentException when a sub state with the same name is
            // already registered.
            m_subStates.Add(subState.Name, subState);
        }

        public void SetSubState(string subStateName)
        {
            // The old sub state is left before the new one is entered; passing the current name
            // calls OnLeave and then OnEnter on the same object.
            if (m_activeSubState != null)
            {
                m_subStates[m_activeSubState].OnLeave();
            }
            m_activeSubState = subStateName;
            m_subStates[m_activeSubState].OnEnter();
        }

        public void SetSubStateSilent(string subStateName)
        {
            // Switches without OnLeave or OnEnter and without checking the name, so an unknown
            // name only fails at the next Update, Draw or GetSubState.
            m_activeSubState = subStateName;
        }

        public IGameSubState GetSubState()
        {
            if (m_activeSubState != null)
            {
                return m_subStates[m_activeSubState];
            }
            else
            {
                return null;
            }
        }

        public void DisableSubState()
        {
            if (m_activeSubState != null)
            {
                m_subStates[m_activeSubState].OnLeave();
            }
            m_activeSubState = null;
        }

        public virtual void Initialize()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnEnd()
        {
        }

        public virtual void OnSuspend()
        {
        }

        public virtual void OnContinue()
        {
        }

        public virtual void Reload()
        {
        }

        public void EnableDialogBackground()
        {
            m_grayOutBackground = m_contentLoader.LoadBelbedorTexture2D("gray_out_bg", "gui");
        }

        public virtual void Reset()
        {
            // ForEach runs over the name and sub state pairs, resetting every registered sub state
            // whether active or not; the dialog stack is left as it is.
            m_subStates.ForEach(item => item.Value.Reset());
        }

        public virtual void OnDeactivated(object sender, EventArgs args)
        {
        }

        public virtual void OnActivated(object sender, EventArgs args)
        {
        }

        public virtual void Update()
        {
            if (!m_hasStarted)
            {
                m_hasStarted = true;
            }
            // Remembers the sub state name so that a switch made inside the sub state's own Update
            // can be detected.
            string tmp = m_activeSubState;
            if (m_activeSubState != null)
            {
                m_subStates[m_activeSubState].Update();
            }
            // If the sub state switched during its update, the rest of the frame is skipped, so
            // dialogs are neither updated nor popped until the next call.
            if (tmp != m_activeSubState) return;
            if (m_messageDialogState.Count > 0 && m_messageDialogState.Peek().Active)
            {
                m_messageDialogState.Peek().Update();
            }
            // Checked after the update so a dialog that deactivates itself during its Update is
            // popped and ended in the same frame; at most one dialog is removed per call.
            if (m_messageDialogState.Count > 0 && !m_messageDialogState.Peek().Active)
            {
                m_messageDialogState.Pop().OnEnd();
            }
        }

        public virtual void Draw()
        {
            if (m_activeSubState != null)
            {
                m_subStates[m_activeSubState].Draw();
            }
            
            // Drawn after the sub state so the gray layer and the dialog come on top of it; the
            // gray texture appears only once EnableDialogBackground has loaded it.
            if (m_messageDialogState.Count > 0 && m_messageDialogState.Peek().Active)
            {
                if (m_grayOutBackground != null)
                {
                    m_sceneManager.DrawGuiSprite(m_grayOutBackground, new Vector2(0, 0), new Vector2(1, 1));
                }
                m_messageDialogState.Peek().Draw();
            }
        }
    }
}
