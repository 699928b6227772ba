/*
 * Collects pointer and touch state: mouse position with an offset and lock flag, mouse button,
 * navigation, space and back key flags, and a list of touch locations, along with UpdateTouch.
 */
using Microsoft.Xna.Framework;
using System.Collections.Generic;
namespace SyveRa
{
    public interface ITouchInput
    {
        Vector2 MouseOffset { get; set; }

        bool LockMouse { get; set; }

        /// <summary>
        /// These flags have setters as well as getters, so code outside the implementation can set
        /// them.
        /// </summary>
        Vector2 MousePosition { get; set; }
        bool IsMouseLeftDown { get; set; }
        bool IsMouseRightDown { get; set; }

        bool IsNavigateDown { get; set; }
        
        bool IsNavigateUp { get; set; }
        
        bool IsSpaceDown { get; set; }
        
        bool IsBackKey { get; set; }

        void UpdateTouch();

        /// <summary>
        /// TouchList, TouchCount and TouchEvent are read-only here.
        /// </summary>
        List<BelbedorTouchLocation> TouchList { get; }
        
        int TouchCount { get; }
        
        bool TouchEvent { get; }

    }
}
