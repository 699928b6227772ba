/*
 * Declares a manager that holds game states, updates and draws the active one, ends states and
 * shows text messages; OnUpdate is an argument-free event.
 */
using System;

namespace SyveRa
{
    public interface IGameStateManager
    {
        void UpdateStateManager();
        void UpdateActiveState();
        void DrawActiveState();

        void ReloadActiveState();

        void AddState(IGameState gameState);
        void EndState();

        bool AllStatesEnded();

        IGameState GetActiveState();

        event Action OnUpdate;

        void DisplayMessage(TimedMessage m, string s);
        void DisplayMessage(string s);
    }
}
