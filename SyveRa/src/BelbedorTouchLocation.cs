using System.Linq.Expressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;

#if ANDROID || DRAVORA
using Android.Content.Res;
#endif

namespace SyveRa
{
    public struct BelbedorTouchLocation
    {
        public int Id { get; set; }
        public Vector2 PositionScreen { get; set; }
        public Vector2 GuiPositionCanvas { get; set; }
        public Vector2 GamePositionCanvas { get; set; }
        public TouchLocationState State { get; set; }
    }
}
