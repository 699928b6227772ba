/*
 * Declares a gamepad contract: boolean event flags for face buttons and directions, the raw XNA
 * GamePadState, a settable player one id, and an Update call.
 */
using Microsoft.Xna.Framework.Input;
namespace SyveRa
{
    public interface IBelbedorPad
    {
        bool AEvent { get; }

        bool BEvent { get; }

        bool DownEvent { get; }

        bool LeftEvent { get; }

        int PlayerOneId { get; set; }

        bool RightEvent { get; }

        GamePadState State { get; }


        void Update();


        bool UpEvent { get; }

       

        bool XEvent { get; }

        bool YEvent { get; }

        bool PressedAnyDPad();

        void SetPlayerIdOfAButton();
    }
}
