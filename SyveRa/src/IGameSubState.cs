/*
 * Declares a sub state owned by an IGameState, with Name, enter, leave, reset, update and draw
 * hooks.
 */
using System;

namespace SyveRa
{
    public interface IGameSubState
    {
        void Draw();

        /// <summary>
        /// This is for message dialog states alone.
        /// </summary>
        /// <param name="parent"></param>
        void Initialize(IGameState parent);

        /// <summary>
        /// Binds the parent along with update and draw callbacks.
        /// </summary>
        void Initialize(IGameState parent, Action updateAction, Action drawAction);

        /// <summary>
        /// Same binding as the three-argument overload, with an extra callback for entering.
        /// </summary>
        void Initialize(IGameState parent, Action updateAction, Action drawAction, Action onEnterAction);


        string Name { get; set; }

        void OnEnter();
        void OnLeave();

        void Reset();

        void Update();
    }
}
