/*
 * Holds screen and runtime settings and converts positions between screen pixels and two
 * normalized canvases, one for the game area and one for the GUI. Each canvas is described by a
 * size and an offset in screen pixels, and the conversions scale by the size and shift by the
 * offset in either direction. YRatioFixFactor is derived from the screen ratio and a global
 * referenceRatio property on first read and then cached. Screen format names are mapped to the
 * ScreenFormat enum and back, with WSVGA as the fallback for anything not listed.
 */
using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// Pairs a texture name with a single float position.
    /// </summary>
    public struct BackGroundElementDefinition
    {
        public float position;

        public string textureName;

        public BackGroundElementDefinition(string name, float pos)
        {
            position = pos;
            textureName = name;
        }
    }

    public class SystemInfo : ISystemInfo
    {
        private bool m_collisionOff;

        private PlatformType m_platformType;

        private QualityType m_quality;

        protected Vector2 m_screenSize;

        private Vector2 m_gameScreenSize;

        private Vector2 m_guiScreenSize;

        private Vector2 m_gameScreenOffset;

        private Vector2 m_guiScreenOffset;

        private float m_yRatioFixFactor;

        /// <summary>
        /// Portrait 768 by 1024 by default, while every entry of ScreenRatios is above 1.
        /// </summary>
        private Vector2 m_referenceScreenSize = new Vector2(768, 1024);
        public static float[] ScreenRatios =
        {
           (float)4/(float)3, //WSVGA 
           1.5f, //IPHONE 4
           (float)16/(float)10, //some tablet 1280 x 800
           (float)800/(float)480, //WVGA800
           (float)1280/(float)768, //WXGA
           (float)355/(float)200, //IPHONE 5
           (float)16/(float)9, //WXGA720
           (float)854/(float)480, //WVGA854
           (float)16/(float)9
        };

        [Inject]
        public IGlobalProperties m_globalProperties { protected get; set; }

        public string ScreenFormatToString(ScreenFormat format)
        {
            // Each listed format maps to its own enum name; anything else falls back to WSVGA, the
            // same default ScreenFormatFromString uses, so these names survive a round trip.
            switch (format)
            {
                case ScreenFormat.WSVGA:
                    return "WSVGA";
                case ScreenFormat.IPHONE4:
                    return "IPHONE4";
                case ScreenFormat.WXGA800:
                    return "WXGA800";
                case ScreenFormat.WVGA800:
                    return "WVGA800";
                case ScreenFormat.WXGA:
                    return "WXGA";
                case ScreenFormat.IPHONE5:
                    return "IPHONE5";
                case ScreenFormat.WXGA720:
                    return "WXGA720";
                case ScreenFormat.WVGA854:
                    return "WVGA854";
                default:
                    return "WSVGA";
            }
        }

        public ScreenFormat ScreenFormatFromString(string format)
        {
            // Matching is exact and case sensitive; an unknown or differently cased string yields
            // WSVGA rather than an error.
            switch (format)
            {
                case "WSVGA":
                    return ScreenFormat.WSVGA;
                case "IPHONE4":
                    return ScreenFormat.IPHONE4;
                case "WXGA800":
                    return ScreenFormat.WXGA800;
                case "WVGA800":
                    return ScreenFormat.WVGA800;
                case "WXGA":
                    return ScreenFormat.WXGA;
                case "IPHONE5":
                    return ScreenFormat.IPHONE5;
                case "WXGA720":
                    return ScreenFormat.WXGA720;
                case "WVGA854":
                    return ScreenFormat.WVGA854;
                default:
                    return ScreenFormat.WSVGA;
            }
        }

        public XnaGameWrapper XnaGame
        {
            get;
            set;
        }

        public static int NumOfThreads = 4;

		public int CurrentLevel { get; set; }

        public bool SoundOff { get; set; }

        public int DrawCallCount { get; set; }

        public bool CollisionOff
        {
            get
            {
                return m_collisionOff;
            }
            set
            {
                m_collisionOff = value;
            }
        }

        public PlatformType PlatformType
        {
            get
            {
                return m_platformType;
            }
            set
            {
                m_platformType = value;
            }
        }

        public QualityType Quality
        {
            get
            {
                return m_quality;
            }
            set
            {
                m_quality = value;
            }
        }

        public Vector2 ScreenSize
        {
            get
            {
                return m_screenSize;
            }
            set
            {
                m_screenSize = value;
            }
        }

        public Vector2 ReferenceScreenSize
        {
            get { return m_referenceScreenSize; }
            set { m_referenceScreenSize = value; }
        }

        public int Width
        {
            get { return (int) m_screenSize.X; }
            // Writes the component of the field directly, which a struct returned by a property
            // would not allow; the getters truncate toward zero.
            set { m_screenSize.X = value; }
        }
        public int Height
        {
            get { return (int) m_screenSize.Y; }
            set { m_screenSize.Y = value; }
        }

        public Vector2 GameScreenSize
        {
            get
            {
                return m_gameScreenSize;
            }
            set
            {
                m_gameScreenSize = value;
            }
        }

        public Vector2 GuiScreenSize
        {
            get
            {
                return m_guiScreenSize;
            }
            set
            {
                m_guiScreenSize = value;
            }
        }

        public int GameScreenWidth { get { return (int) m_gameScreenSize.X; } set { m_gameScreenSize.X = value; } }
        public int GameScreenHeight { get { return (int)m_gameScreenSize.Y; } set { m_gameScreenSize.Y = value; } }

        public int GuiScreenWidth { get { return (int)m_guiScreenSize.X; } set { m_guiScreenSize.X = value; } }
        public int GuiScreenHeight { get { return (int)m_guiScreenSize.Y; } set { m_guiScreenSize.Y = value; } }

        public Vector2 GameScreenOffset
        {
            get
            {
                return m_gameScreenOffset;
            }
            set
            {
                m_gameScreenOffset = value;
            }
        }

        public Vector2 GuiScreenOffset
        {
            get
            {
                return m_guiScreenOffset;
            }
            set
            {
                m_guiScreenOffset = value;
            }
        }

        public float YRatioFixFactor
        {
            get
            {
                // Zero marks the factor as not yet computed, so the first read computes and caches
                // it, and assigning 0 forces a new computation on the next read.
                if (m_yRatioFixFactor == 0.0f)
                {
                    // A property of another type under this name makes the cast throw
                    // InvalidCastException; a null result gives a factor of 1.
                    FloatProperty referenceRatioProp = (FloatProperty)m_globalProperties.GetPropertyByName("referenceRatio");
                    if (referenceRatioProp != null)
                    {
                        float referenceRatio = referenceRatioProp.Value;
                        float screenRatio = ScreenRatio();
                        // Only portrait screens, whose width over height is below 1, get a
                        // correction: a 640 by 1136 screen has ratio 0.563, and with a
                        // referenceRatio of 0.75 the factor is 0.751. Read before ScreenSize is
                        // set, 0/0 gives NaN, the test fails and 1 is cached.
                        if (screenRatio < 1.0f)
                        {
                            m_yRatioFixFactor = screenRatio / referenceRatio;
                        }
                        else
                        {
                            m_yRatioFixFactor = 1.0f;
                        }
                    }
                    else
                    {
                        m_yRatioFixFactor = 1.0f;
                    }
                }
                return m_yRatioFixFactor;
            }
            set
            {
                m_yRatioFixFactor = value;
            }
        }

        public SystemInfo()
        {
            // Quality starts at NORMAL and CurrentLevel at 1; screen sizes and offsets stay zero
            // until set.
            m_quality = QualityType.NORMAL;
            CurrentLevel = 1;
        }

        public void Initialize()
        {

        }

        public bool IsPortraitMode()
        {
            // Strictly taller than wide; a square screen counts as landscape.
            if (m_screenSize.Y > m_screenSize.X)
            {
                return true;
            }
            return false;
        }
        

        public float ScreenRatio()
        {
            // Width over height, so below 1 in portrait; a zero height gives infinity or NaN as
            // float division does.
            return m_screenSize.X/m_screenSize.Y;
        }

        public float GameScreenRatio()
        {
            return m_gameScreenSize.X / m_gameScreenSize.Y;
        }

        public float GuiScreenRatio()
        {
            return m_guiScreenSize.X / m_guiScreenSize.Y;
        }

        public Vector2 GameCanvasPositionToGui(Vector2 gamePosition)
        {
            // Passes through screen pixels, so the point keeps its place on screen while moving to
            // the other canvas.
            return ScreenToGuiCanvas(GameCanvasToScreen(gamePosition));
        }

        public Vector2 GameCanvasToScreen(Vector2 canvasPosition)
        {
            // Vector2 multiplication is per component: with a game size of (768, 1024) and an
            // offset of (0, 64), canvas (0.5, 0.5) lands at (384, 576).
            return canvasPosition * m_gameScreenSize + m_gameScreenOffset;
        }

        public Vector2 GuiCanvasToScreen(Vector2 canvasPosition)
        {
            return canvasPosition * m_guiScreenSize + m_guiScreenOffset;
        }

        public Vector2 ScreenToGameCanvas(Vector2 screenPosition)
        {
            // Inverse of GameCanvasToScreen: (384, 576) with the same size and offset gives back
            // (0.5, 0.5).
            return (screenPosition - m_gameScreenOffset) / m_gameScreenSize;
        }

        public Vector2 ScreenToGuiCanvas(Vector2 screenPosition)
        {
            // Inverse of GuiCanvasToScreen, using the GUI size and offset.
            return (screenPosition - m_guiScreenOffset) / m_guiScreenSize;
        }

        public Vector2 ScreenToGameCanvas(int x, int y)
        {
            // Integer pixel coordinates are widened to float before the conversion.
            return ScreenToGameCanvas(new Vector2(x, y));
        }

        public Vector2 ScreenToGuiCanvas(int x, int y)
        {
            return ScreenToGuiCanvas(new Vector2(x, y));
        }
    }
}
