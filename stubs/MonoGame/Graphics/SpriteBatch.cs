// Stand-in for MonoGame's Microsoft.Xna.Framework.Graphics.SpriteBatch, SpriteBatchItem and
// VertexPosition2ColorTexture. The engine batches its own sprites, so SpriteBatch is only a name;
// SpriteBatchItem builds the four corners of a rotated sprite quad.
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public class SpriteBatch
    {
    }

    /// <summary>
    /// One vertex as the engine hands it to GL: position (byte 0), tint as 4 floats (byte 8),
    /// texture coordinate (byte 24); 32 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VertexPosition2ColorTexture
    {
        public Vector2 Position;
        public Vector4 Tint;
        public Vector2 TextureCoordinate;

        public VertexPosition2ColorTexture(Vector2 position, Color color, Vector2 textureCoordinate)
        {
            Position = position;
            Tint = new Vector4(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f);
            TextureCoordinate = textureCoordinate;
        }

        public static int GetSize()
        {
            return Marshal.SizeOf(typeof(VertexPosition2ColorTexture));
        }
    }

    public class SpriteBatchItem
    {
        public float Depth;
        public VertexPosition2ColorTexture vertexTL;
        public VertexPosition2ColorTexture vertexTR;
        public VertexPosition2ColorTexture vertexBL;
        public VertexPosition2ColorTexture vertexBR;

        /// <summary>
        /// (x, y) is the pivot on screen and (dx, dy) the top-left corner relative to it; the
        /// w x h quad is rotated about the pivot by the angle whose sine and cosine are given.
        /// </summary>
        public void Set(float x, float y, float dx, float dy, float w, float h, float sin, float cos, Color color, Vector2 texCoordTL, Vector2 texCoordBR)
        {
            vertexTL = new VertexPosition2ColorTexture(Corner(x, y, dx, dy, sin, cos), color, texCoordTL);
            vertexTR = new VertexPosition2ColorTexture(Corner(x, y, dx + w, dy, sin, cos), color, new Vector2(texCoordBR.X, texCoordTL.Y));
            vertexBL = new VertexPosition2ColorTexture(Corner(x, y, dx, dy + h, sin, cos), color, new Vector2(texCoordTL.X, texCoordBR.Y));
            vertexBR = new VertexPosition2ColorTexture(Corner(x, y, dx + w, dy + h, sin, cos), color, texCoordBR);
        }

        private static Vector2 Corner(float x, float y, float dx, float dy, float sin, float cos)
        {
            return new Vector2(x + dx * cos - dy * sin, y + dx * sin + dy * cos);
        }
    }
}
