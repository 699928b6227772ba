namespace SyveRa
{
    /// <summary>
    /// Contract for a top-level game state that owns named sub states and cascades drawing and
    /// message dialogs to the active one.
    /// </summary>
    public interface IGameState
    {
        /// <summary>
        /// Indicates how the state is allowed to draw and update.
        /// </summary>
        bool Active { get; set; }

        string Name { get; }

        /// <summary>
        /// Called once before the state is started or updated.
        /// </summary>
        void Initialize();

        /// <summary>
        ///  Adds a sub state to the sub state list.
        /// </summary>
        /// <param name="subState"></param>
        void AddSubState(IGameSubState subState);

        /// <summary>
        /// Sets a sub state as the active one.
        /// New state gets activated while old state is getting deactivated
        /// </summary>
        /// <param name="subStateName"></param>
        void SetSubState(string subStateName);

        /// <summary>
        /// Sets a sub state as the active one.
        /// New state gets activated while old state is getting deactivated
        /// </summary>
        /// <param name="subStateName"></param>
        void SetSubStateSilent(string subStateName);


        /// <summary>
        /// Gets the active sub state.
        /// </summary>
        IGameSubState GetSubState();



        /// <summary>
        /// Holds the result for a message dialog when exiting this state.
        /// Don't use it directly for game logic.
        /// </summary>
        IGameState MessageDialogState { get; set; }


        /// <summary>
        /// Disables the current sub state.
        /// </summary>
        void DisableSubState();


        /// <summary>
        /// Cascades to sub state...
        /// </summary>
        void PopMessageDialog();

        /// <summary>
        /// Pair of calls bracketing the state's lifetime; OnEnd is expected after every OnStart.
        /// </summary>
        void OnStart();
        void OnEnd();


        /// <summary>
        /// Pause and resume without ending the state, unlike OnStart and OnEnd.
        /// </summary>
        void OnSuspend();
        void OnContinue();



        /// <summary>
        /// Signatures match the platform event handler shape so they can be attached to the game's
        /// Activated and Deactivated events directly.
        /// </summary>
        void OnDeactivated(object sender, System.EventArgs args);
        void OnActivated(object sender, System.EventArgs args);

        void Reload();
        void Update();

        /// <summary>
        /// Cascades to sub state...
        /// </summary>
        void Draw();
    }
}
