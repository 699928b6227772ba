/*
 * Plain data structs: one describes a region of a texture atlas with its size and draw offsets,
 * the other a named BitArray collision map with its width and height, marked Serializable.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
    public struct AtlasTextureStruct
	{
        public Texture2D    Texture;
        public Rectangle    SourceRectangle;

        public int          Width;
        public int          Height;

        public int          XOffset;
        public int          YOffset;
	}

    [Serializable]
    public struct CollisionMapStruct
    {
        public System.Collections.BitArray Map;
        public int Width;
        public int Height;
        public string Name;
    }
}
