/*
 * Wraps either a whole Texture2D or a region of an atlas, with optional frame animation chosen by
 * elapsed time. SetAnimated must be called before AddAnimationTexture, because it creates both
 * frame lists and seeds frame 0 with the current texture and atlas struct. Once animated, Texture
 * and AtlasStruct compute a frame index from total game time in GUI mode and from level time
 * otherwise. Width and Height read the stored texture or atlas struct directly, so they do not
 * follow the animated frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace SyveRa
{
    public class BelbedorTexture2D
    {
        private bool m_useAtlas;
        private bool m_guiMode;
        private AtlasTextureStruct m_atlasStruct;
        private Texture2D m_texture;
        private float m_layerDepth = 0.5f;

        public bool UseAtlas
        {
            get { return m_useAtlas;}
            set { m_useAtlas = value;}
        }

        public bool GuiMode
        {
            get {  return m_guiMode; }
            set { m_guiMode = value; }
        }

        public AtlasTextureStruct AtlasStruct
        {
            get
            {
                if (!m_animated)
                {
                    return m_atlasStruct;
                }
                else
                {
                    int index = 0;

                    if (m_guiMode)
                    {
                        // Frame index = (time / interval) mod frame count. With fps 10 (interval
                        // 100) and three frames, time 1250 gives 12 mod 3 = 0. Both lists grow
                        // together, so the texture count also bounds the atlas list.
                        index = ((int)(m_gameTime.GetTotalGameTime() / m_interval)) % m_textureList.Count;
                    }
                    else
                    {
                        index = ((int)(m_gameTime.GetLevelTime() / m_interval)) % m_textureList.Count;
                    }

                    return m_atlasStructList[index];
                }
            }
            set { m_atlasStruct = value; }
        }

        public float LayerDepth
        {
            get { return m_layerDepth; }
            set { m_layerDepth = value; }
        }

        public Texture2D Texture
        {
            get
            {
                if (!m_animated)
                {
                    return m_texture;
                }
                else
                {
                    int index = 0;

                    if (m_guiMode)
                    {
                        index = ((int)(m_gameTime.GetTotalGameTime() / m_interval)) % m_textureList.Count;
                    }
                    else
                    {
                        index = ((int)(m_gameTime.GetLevelTime() / m_interval)) % m_textureList.Count;
                    }
                                     
                    return m_textureList[index];
                }
            }
            set { m_texture = value; }
        }

        public int Width
        {
            get
            {
                if (!m_useAtlas)
                {
                    return m_texture.Width;
                }
                else
                {
                    return m_atlasStruct.Width;
                }
            }
        }

        public int Height
        {
            get
            {
                if (!m_useAtlas)
                {
                    return m_texture.Height;
                }
                else
                {
                    return m_atlasStruct.Height;
                }
            }
        }

        public Rectangle SourceRectangle
        {
            get
            {
                if (!m_useAtlas)
                {
                    // Without an atlas, the rectangle covers the whole stored texture even when
                    // animated. With an atlas, it goes through AtlasStruct and so uses the current
                    // frame's region.
                    Texture2D texture = m_texture;
                    return new Rectangle(0, 0, texture.Width, texture.Height);
                }
                else
                {
                    return AtlasStruct.SourceRectangle;
                }
            }
        }

        public BelbedorTexture2D(Texture2D texture)
        {
            m_useAtlas = false;
            m_texture = texture;
            m_layerDepth = 0.5f;
        }

        public BelbedorTexture2D(AtlasTextureStruct atlasStruct)
        {
            m_useAtlas = true;
            // The atlas sheet itself is kept as m_texture, so Texture returns the whole sheet and
            // the atlas struct picks the region.
            m_texture = atlasStruct.Texture;
            m_atlasStruct = atlasStruct;
            m_layerDepth = 0.5f;
        }

        bool m_animated;
        IGameTime m_gameTime;
        float m_interval;

        List<Texture2D> m_textureList;
        List<AtlasTextureStruct> m_atlasStructList;

        public void SetAnimated(IGameTime gameTime, float fps)
        {
            m_animated = true;
            m_gameTime = gameTime;
            // The interval is in milliseconds per frame, for example 1000 / 25 = 40.
            m_interval = 1000 / fps;
            m_textureList = new List<Texture2D>();
            m_atlasStructList = new List<AtlasTextureStruct>();
            m_textureList.Add(m_texture);
            m_atlasStructList.Add(m_atlasStruct);
        }

        public void AddAnimationTexture(BelbedorTexture2D texture)
        {
            // Reads the other instance's private fields directly, so only its base texture and
            // struct are added, not any animation it has. Throws if SetAnimated has not created
            // the lists.
            m_textureList.Add(texture.m_texture);
            m_atlasStructList.Add(texture.m_atlasStruct);
        }
    }
}
