/*
 * Describes screen and platform: quality and platform type, a reference screen size, separate game
 * and GUI screen sizes, dimensions and offsets, and conversions of positions between screen space
 * and the game or GUI canvas. It also carries collision and sound switches, a draw call count, the
 * current level and the XnaGameWrapper.
 */
using Microsoft.Xna.Framework;


namespace SyveRa
{
    public interface ISystemInfo
    {
        QualityType Quality { get; set; }

        PlatformType PlatformType { get; set; }

        Vector2 GameCanvasToScreen(Vector2 canvasPosition);

        Vector2 GuiCanvasToScreen(Vector2 canvasPosition);

        Vector2 ScreenToGameCanvas(Vector2 screenPosition);

        Vector2 ScreenToGuiCanvas(Vector2 screenPosition);
        
        /// <summary>
        /// Integer overloads take screen coordinates as separate x and y values rather than a
        /// Vector2.
        /// </summary>
        Vector2 ScreenToGameCanvas(int x, int y);

        Vector2 ScreenToGuiCanvas(int x, int y);

        /// <summary>
        /// Maps a game canvas position straight to GUI canvas space, so callers need not convert
        /// through screen coordinates themselves.
        /// </summary>
        Vector2 GameCanvasPositionToGui(Vector2 gamePosition);

        Vector2 ReferenceScreenSize { get; set; }

        Vector2 GameScreenSize { get; set; }
        
        Vector2 GuiScreenSize { get; set; }

        int GameScreenWidth { get; set; }

        int GameScreenHeight { get; set; }

        int GuiScreenWidth { get; set; }

        int GuiScreenHeight { get; set; }

        Vector2 GameScreenOffset { get; set; }
        
        Vector2 GuiScreenOffset { get; set; }

        /// <summary>
        /// Ratios are returned as methods, while sizes, widths, heights and offsets are settable
        /// properties.
        /// </summary>
        float GameScreenRatio();

        float GuiScreenRatio();

        Vector2 ScreenSize { get; set; }

        int Width { get; set; }

        int Height { get; set; }

        /// <summary>
        /// Reports portrait orientation as a bool computed by the implementation.
        /// </summary>
        bool IsPortraitMode();

        float YRatioFixFactor { get; set; }

        bool CollisionOff { get; set; }

        bool SoundOff { get; set; }

        
        int DrawCallCount { get; set; }

        XnaGameWrapper XnaGame { get; set; }

        int CurrentLevel { get; set; }

        void Initialize();

    }
}
