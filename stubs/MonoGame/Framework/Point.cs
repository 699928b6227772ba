// Stand-in for MonoGame's Microsoft.Xna.Framework.Point: an integer point.
namespace Microsoft.Xna.Framework
{
    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
