/*
 * Draws one textured sprite for an IAnimation and, in the subclass, flips through a list of
 * textures as level time passes. Sizes are set as fractions of the game screen through
 * AddParameter. Initialize turns them into a pixel draw rectangle, a texture-space origin and a
 * screen-relative bounding box. DrawSprite then places that rectangle each frame from the
 * animation's position, scale, rotation and color. Register must run before Initialize and before
 * any drawing, since most methods read the registered animation. Dependencies arrive through
 * Ninject property injection, and Clone asks the kernel for a fresh named instance and copies only
 * configuration fields.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Ninject;

namespace SyveRa
{
    public class SpriteVis : ISpriteVis
    {
        /// <summary>
        /// Ninject fills these injected properties after construction, so the constructor must not
        /// use them; the protected getters keep reads inside the class hierarchy.
        /// </summary>
        [Inject]
        public ISystemInfo m_systemInfo { protected get; set; }
        [Inject]
        public IContentLoader m_contentLoader { protected get; set; }
        [Inject]
        public NinjectKernelWrapper m_kernelWrapper { protected get; set; }
        [Inject]
        public ITextureAtlasManager m_textureAtlasManager { protected get; set; }
        [Inject]
        public ISceneManager m_sceneManager { protected get; set; }

        public void SetTexture(BelbedorTexture2D texture) { m_texture = texture; }
        public BelbedorTexture2D GetTexture() { return m_texture;  }
        public Vector2 ScreenTargetSize { get { return m_screenTargetSize; } set { m_screenTargetSize = value; } }

        public string FollowAnimation { get { return m_followAnimation; } set { m_followAnimation = value; } }

        public string Name { get { return m_name; } set { m_name = value; } }
        public string Guid { get { return m_guid; } set { m_guid = value; } }

        public AABBox2D BBox { get { return m_bbox; } set { m_bbox = value; } }

        /// <summary>
        /// Only m_active is checked when drawing; m_visible is not read by the drawing code here.
        /// </summary>
        protected bool m_visible = true;
        protected bool m_active = true;

        protected IAnimation m_animation;
        protected bool m_initialized;
        
        /// <summary>
        /// Passed straight to the sprite batch as the layer depth; the constructor defaults it to
        /// 0.1.
        /// </summary>
        protected float m_layerDepth;
        protected BelbedorTexture2D m_texture;
        protected string m_textureName;
        protected bool m_absolutePosition;
        /// <summary>
        /// Taken from the animation's "worldOffset" property at Initialize; when null, or when
        /// m_absolutePosition is set, positions are used without subtracting an offset.
        /// </summary>
        protected Vector2Property m_worldOffsetProp;

        /// <summary>
        /// Target size as a fraction of the game screen. X of -1 means "use the texture's pixel
        /// size against the reference screen", and a 0 component means "derive it from the other
        /// one and the texture aspect ratio".
        /// </summary>
        protected Vector2 m_screenTargetSize;

        protected string m_followAnimation;
        
        /// <summary>
        /// Scratch value holding the pixel position before the game screen offset is added;
        /// rewritten by CalculatePosition and GetRectangle.
        /// </summary>
        protected Vector2 m_spritePosition = new Vector2();
        protected string m_name;
        private string m_guid;
        /// <summary>
        /// Width and Height are fixed by texture initialization, while X and Y are rewritten on
        /// each CalculatePosition call.
        /// </summary>
        protected Rectangle m_drawRect;
        protected Vector2 m_origin; // the origin offset from zero
        private AABBox2D m_bbox;
        protected AtlasTextureStruct m_atlasTextureStruct;
        protected bool m_useAtlas;

        public SpriteVis()
        {
            // A zero target size falls into the Y == 0 branch of InitializeTexture, which yields a
            // zero-sized draw rectangle until TargetSize, TargetWidth or TargetHeight is given.
            m_screenTargetSize = Vector2.Zero;
            m_layerDepth = 0.1f;
        }
        public virtual void Dispose()
        {
        }
    
        /// <summary>
        /// Copies only configuration; the texture, animation, atlas data and initialized flag are
        /// not copied, so the clone needs Register and Initialize of its own.
        /// </summary>
        public virtual ISpriteVis Clone()
        {
            // Resolving through the kernel rather than with new gives the clone its injected
            // properties.
            var clone = (SpriteVis)m_kernelWrapper.GetKernel().GetNamed<ISpriteVis>("SpriteVis");
            clone.m_name = m_name;
            clone.m_active = m_active;
            clone.m_screenTargetSize = m_screenTargetSize;
            clone.m_textureName = m_textureName;
            clone.m_absolutePosition = m_absolutePosition;
            clone.m_layerDepth = m_layerDepth;
            return clone;
        }

        /// <summary>
        /// Pixel size used by DrawSprite; only InitializeTexture sets it.
        /// </summary>
        private Vector2 m_sizePixel;

        /// <summary>
        /// Initializes the texture from a file and sets up the position values  
        /// </summary>
        public virtual void Initialize()
        {
            // Reads m_animation, so Register must have been called first.
            m_worldOffsetProp = (Vector2Property)m_animation.GetPropertyByName("worldOffset");
            var absolutePositionProp = (BoolProperty)m_animation.GetPropertyByName("absolutePosition");
            if (absolutePositionProp != null)
                m_absolutePosition = absolutePositionProp.Value;

            if (m_textureName != null)
            {
                // The texture is loaded only when a "Texture" parameter was given; otherwise
                // m_texture keeps whatever SetTexture or a subclass put there.
                m_texture = m_contentLoader.LoadBelbedorTexture2D(m_textureName, "level");
                if (m_texture.UseAtlas)
                {
                    m_useAtlas = true;
                    m_atlasTextureStruct = m_texture.AtlasStruct;
                }
            }
            // Runs even without a texture name; it returns early if m_texture is still null.
            InitializeTexture();

            m_initialized = true;
        }

        /// <summary>
        /// Works in screen fractions. Example: a 200x100 texture with target (0.5, 0) and
        /// GameScreenRatio() = 1 gives Y = 0.5 / 2 = 0.25; on a 1000x800 game screen the pixel size
        /// is (500, 200).
        /// </summary>
        public void InitializeTexture()
        {
            if (m_texture == null)
                return;

            Vector2 sSize = new Vector2(m_texture.Width, m_texture.Height);

            Vector2 targetSize = m_screenTargetSize;

            float ratio = (float)m_texture.Width / (float)m_texture.Height;

            // Branch order matters: X == -1 is tested first, and the X == 0 branch is reached only
            // when Y is non-zero.
            if (targetSize.X == -1f)
            {
                targetSize = new Vector2(sSize.X, sSize.Y) / m_systemInfo.ReferenceScreenSize;
                targetSize.Y *= m_systemInfo.GameScreenRatio();
            }
            else if (targetSize.Y == 0f)
            {
                targetSize.Y = targetSize.X / ratio;
                targetSize.Y *= m_systemInfo.GameScreenRatio();
            }
            else if (targetSize.X == 0f)
            {
                targetSize.X = targetSize.Y * ratio;
                targetSize.X /= m_systemInfo.GameScreenRatio();
            }

            m_sizePixel = targetSize * m_systemInfo.GameScreenSize;
            
            // The origin stays in texture pixels, not screen pixels, because it is handed to the
            // sprite batch together with the draw rectangle.
            m_origin = m_animation.OriginProp.Value * sSize;

            m_drawRect = new Rectangle();
            // Adding 0.5 before the int cast rounds positive sizes to the nearest pixel.
            m_drawRect.Width = (int)(m_sizePixel.X + 0.5f);
            m_drawRect.Height = (int)(m_sizePixel.Y + 0.5f);

            m_bbox = new AABBox2D(0, 0, targetSize.X, targetSize.Y);
            // Shifting the box by origin times size puts the anchor at (0,0); with origin (0.5,
            // 0.5) and size (0.5, 0.25) the box spans -0.25..0.25 by -0.125..0.125.
            Vector2 offset = (m_animation.OriginProp.Value) * m_bbox.Size;
            m_bbox.Translate(-offset);
        }

        /// <summary>
        /// Unlike InitializeTexture, this writes the derived component back into m_screenTargetSize
        /// and measures the atlas source rectangle instead of the whole texture. With both
        /// components zero it keeps the source pixel size.
        /// </summary>
        public void InitializeTexture2()
        {
            if (m_texture == null)
                return;

            Vector2 pixelSize;

            Vector2 srcSize = m_useAtlas ? new Vector2(m_atlasTextureStruct.SourceRectangle.Width, m_atlasTextureStruct.SourceRectangle.Height): new Vector2(m_texture.Width, m_texture.Height);

            // X takes priority: when both components are set, Y is recomputed from X and the
            // aspect ratio.
            if (m_screenTargetSize.X != 0)
            {
                float ratio = srcSize.X / srcSize.Y;
                m_screenTargetSize.Y = m_screenTargetSize.X / ratio;
                m_screenTargetSize.Y *= m_systemInfo.GameScreenRatio();

                pixelSize = m_screenTargetSize * m_systemInfo.GameScreenSize;

                // dirty code
                if (m_useAtlas)
                    pixelSize *= (float)m_atlasTextureStruct.SourceRectangle.Width / (float)m_atlasTextureStruct.Width;
            }
            else if (m_screenTargetSize.Y != 0)
            {
                float ratio = srcSize.X / srcSize.Y;
                m_screenTargetSize.X = m_screenTargetSize.Y * ratio;
                m_screenTargetSize.X /= m_systemInfo.GameScreenRatio();

                pixelSize = m_screenTargetSize * m_systemInfo.GameScreenSize;

                // dirty code
                if (m_useAtlas)
                    pixelSize *= (float)m_atlasTextureStruct.SourceRectangle.Width / (float)m_atlasTextureStruct.Width;
            }
            else
            {
                pixelSize = srcSize;
            }

            m_drawRect = new Rectangle();
            m_drawRect.Width = (int)(pixelSize.X + 0.5f);
            m_drawRect.Height = (int)(pixelSize.Y + 0.5f);
            
            Vector2 atlasSize;
            if (m_useAtlas)
            {
                // For atlas entries the origin is measured against the entry's full size and then
                // moved by its X and Y offsets inside that size.
                atlasSize = new Vector2(m_atlasTextureStruct.Width, m_atlasTextureStruct.Height);
                m_origin = m_animation.OriginProp.Value * atlasSize;
                m_origin -= new Vector2(m_atlasTextureStruct.XOffset, m_atlasTextureStruct.YOffset);
            }
            else
                m_origin = m_animation.OriginProp.Value * srcSize;
            
            // The box is built in pixels, then divided by the game screen size to get screen
            // fractions before being centred on the origin.
            m_bbox = new AABBox2D(0, 0, pixelSize.X, pixelSize.Y);
            Vector2 scale = Vector2.One / (m_systemInfo.GameScreenSize);
            m_bbox.Scale(scale);
            Vector2 offset = (m_animation.OriginProp.Value) * m_bbox.Size;
            m_bbox.Translate(-offset);
        }

        public virtual void OnStart()
        {
        }

        public virtual void Update()
        {
        }

        //The position in the rectangle is the upper left corner
        public Rectangle GetRectangle()
        {
            Rectangle retRectange = m_drawRect;

            // Same math as CalculatePosition, but it leaves m_drawRect untouched and subtracts the
            // origin so the result is the upper-left corner.
            Vector2 position = m_animation.GetPosition();
            
            if (m_worldOffsetProp != null && !m_absolutePosition)
            {
                m_spritePosition.X = (position.X - m_worldOffsetProp.Value.X) * m_systemInfo.GameScreenSize.X;
                m_spritePosition.Y = (position.Y - m_worldOffsetProp.Value.Y) * m_systemInfo.GameScreenSize.Y;
            }
            else
                m_spritePosition = position * m_systemInfo.GameScreenSize;

            Vector2 originDelta = new Vector2(retRectange.Width, retRectange.Height);
            // Example: sprite at (500, 400) with a 500x200 rectangle and origin (0.5, 0.5) gives a
            // corner at (250, 300) before the screen offset.
            Vector2 negativeOriginInPixels = -m_animation.OriginProp.Value * originDelta;
            position = m_spritePosition + negativeOriginInPixels;

            position += m_systemInfo.GameScreenOffset;
              
            retRectange.X = (int) (position.X + 0.5f);
            retRectange.Y = (int) (position.Y + 0.5f); 

            return retRectange;
        }

        public virtual void DrawSprite()
        {
            // Inactive sprites and sprites without a texture draw nothing, but Update still runs
            // for them.
            if (!m_active)
                return;

            if (m_texture == null)
                return;

            BelbedorSpriteBatch spriteBatch = m_sceneManager.GetSpriteBatch();
            CalculatePosition();
            
            if (spriteBatch != null)
            {
                float rotation = m_animation.GetRotation();
                SpriteEffects spriteEffect = SpriteEffects.None;
                // The entity color is multiplied by the animation alpha and the entity brightness.
                Color color = m_animation.Entity.Color * m_animation.GetAlpha() * m_animation.Entity.GetBrightness();

                Vector2 sSize = m_sizePixel;
                Vector2 origin = m_origin;

                // Size and origin are passed by ref on copies, so the stored m_sizePixel and
                // m_origin stay unchanged between frames.
                SceneManager.AtlasCorrection(m_texture, ref sSize, ref origin);

                Vector2 scale = m_animation.GetScale();
                // Only the size is scaled; the origin is not.
                sSize *= scale;
                
                // m_drawRect X and Y hold the anchor point, not the upper-left corner, because the
                // origin handed to Draw places the texture around it.
                CalculatePosition();

                Rectangle r = m_drawRect;
                r.Width = (int)(sSize.X + 0.5f);
                r.Height = (int)(sSize.Y + 0.5f);
                
                // Only an atlas entry restricts drawing to a source rectangle; null draws the
                // whole texture.
                Rectangle? atlasRect = m_useAtlas ? (Rectangle?)m_atlasTextureStruct.SourceRectangle : null;

                spriteBatch.Draw(m_texture, r, atlasRect, color, rotation, origin, spriteEffect, m_layerDepth);
            }
        }

        /// <summary>
        /// Keeps X and Y from the last CalculatePosition call and rounds the scaled size to whole
        /// pixels.
        /// </summary>
        public Rectangle CalculateScaledRectangle()
        {
            Vector2 scale = m_animation.GetScale();
            Rectangle r = m_drawRect;
            r.Height = (int)(r.Height * scale.Y + 0.5f);
            r.Width = (int)(r.Width * scale.X + 0.5f);
            return r;
        }

        /// <summary>
        /// Position is a screen fraction; multiplying by the game screen size and adding the screen
        /// offset gives pixels, rounded by adding 0.5 before truncating.
        /// </summary>
        protected void CalculatePosition()
        {
            Vector2 position = m_animation.GetPosition();

            if (m_worldOffsetProp != null && !m_absolutePosition)
            {
                m_spritePosition.X = (position.X - m_worldOffsetProp.Value.X) * m_systemInfo.GameScreenSize.X;
                m_spritePosition.Y = (position.Y - m_worldOffsetProp.Value.Y) * m_systemInfo.GameScreenSize.Y;
            }
            else
                m_spritePosition = position * m_systemInfo.GameScreenSize;

            m_drawRect.X = (int)(m_spritePosition.X + m_systemInfo.GameScreenOffset.X + 0.5f);
            m_drawRect.Y = (int)(m_spritePosition.Y + m_systemInfo.GameScreenOffset.Y + 0.5f);
        }

        /// <summary>
        /// Values arrive boxed, so each cast must match the stored type exactly (a boxed double
        /// will not unbox as float). Unknown names are ignored.
        /// </summary>
        public virtual void AddParameter(InstanceParameter parameter)
        {
            switch (parameter.name)
            {
                case "Active":
                    m_active = (bool)parameter.value;
                    break;
                case "TargetSize":
                    m_screenTargetSize = (Vector2)parameter.value;
                    break;
                case "TargetWidth":
                    // A zero height makes InitializeTexture derive it from the width; TargetHeight
                    // below does the reverse.
                    m_screenTargetSize = new Vector2((float) parameter.value, 0);
                    break;
                case "TargetHeight":
                    m_screenTargetSize = new Vector2(0f, (float) parameter.value);
                    break;
                case "Texture":
                    m_textureName = (string)parameter.value;
                    break;
                case "AbsolutePosition":
                    m_absolutePosition = (bool)parameter.value;
                    break;
                case "LayerDepth":
                    m_layerDepth = (float)parameter.value;
                    break;
            }
            // After initialization a changed size is recomputed at once; a new texture name is
            // only stored, and the already loaded texture stays.
            if (m_initialized)
                InitializeTexture();
        }

        public void LoadTexture(string textureName, ContentManager contentManager)
        {
            m_texture = m_contentLoader.LoadBelbedorTexture2D(textureName, "level");
            InitializeTexture();
        }

        /// <summary>
        /// Must run before Initialize, drawing or position queries, all of which dereference
        /// m_animation.
        /// </summary>
        public void Register(IAnimation animation)
        {
            m_animation = animation;
        }
    }

    /// <summary>
    /// The frame shown is chosen from level time since OnStart, divided by the interval.
    /// </summary>
    public class SpriteAnimationVis : SpriteVis
    {
        [Inject]
        public IGameTime m_gameTime { protected get; set; }
        
        protected List<BelbedorTexture2D>   m_textures = new List<BelbedorTexture2D>();
        protected List<string> m_textureNames = new List<string>();

        protected int m_currentTexture = 0;  
        /// <summary>
        /// Measured in the units GetLevelTime returns; "Interval" overrides it.
        /// </summary>
        protected double m_changeTextureInterval = 100;
        protected float m_levelTimeAtStart;
        /// <summary>
        /// -1 means no lifetime limit; any positive value finishes the animation once elapsed time
        /// exceeds it.
        /// </summary>
        protected float m_lifeTime = -1f;

        protected bool m_animate = true;

        protected bool m_repeat = true;

        public bool Animate { get { return m_animate; } set { m_animate = value; } }
        /// <summary>
        /// Only the upper bound is checked, and the next Update recomputes the index from elapsed
        /// time.
        /// </summary>
        public void SelectTexture(int index)
        {
            if (index < m_textures.Count)
                m_currentTexture = index;
        }

        public override void Dispose()
        {            
        }

        public override ISpriteVis Clone()
        {
            // Resolving by the name "SpriteAnimationVis" gives the clone its injected properties,
            // including the game time.
            var clone = (SpriteAnimationVis)m_kernelWrapper.GetKernel().GetNamed<ISpriteVis>("SpriteAnimationVis");

            clone.m_name = m_name;
            clone.m_active = m_active;
            clone.m_screenTargetSize = m_screenTargetSize;
            clone.m_textureName = m_textureName;
            clone.m_absolutePosition = m_absolutePosition;
            clone.m_layerDepth = m_layerDepth;

            clone.m_repeat = m_repeat;
            clone.m_lifeTime = m_lifeTime;
            clone.m_changeTextureInterval = m_changeTextureInterval;

            // The names are copied into the clone's own list rather than sharing the list, so
            // later changes on one do not affect the other.
            m_textureNames.ForEach(name => { clone.m_textureNames.Add(name); });

            return clone;
        }

        public override void Initialize()
        {
            // Frames load first so m_texture is set before base.Initialize runs InitializeTexture;
            // a separate "Texture" parameter then replaces the first frame.
            LoadTextures();
            base.Initialize();
        }

        protected virtual void LoadTextures()
        {
            m_textures.Clear();
            m_currentTexture = 0;
            
            // Reset before the loop so the atlas flag reflects only the current list; when several
            // frames use atlases, the last one's data wins.
            m_useAtlas = false;

            foreach (string textureName in m_textureNames)
            {
                if (textureName != null)
                {
                    var texture = m_contentLoader.LoadBelbedorTexture2D(textureName, "level");
                    if (texture.UseAtlas)
                    {
                        m_useAtlas = true;
                        m_atlasTextureStruct = texture.AtlasStruct;
                    }
                    m_textures.Add(texture);
                }
            }

            // The first loaded frame becomes the texture that sizing is based on.
            m_texture = m_textures[0];
        }

        public override void OnStart()
        {
            base.OnStart();
            // Records the zero point that Update measures elapsed time from.
            m_levelTimeAtStart = m_gameTime.GetLevelTime();
            m_currentTexture = 0;
            m_texture = m_textures[m_currentTexture];
        }

        public override void Update()
        {
            base.Update();

            float timeDelta = m_gameTime.GetLevelTime() - m_levelTimeAtStart;

            // Example: 350 elapsed with an interval of 100 gives index 3; with three frames and
            // repeat on it wraps to 0, otherwise the animation finishes and holds frame 2.
            m_currentTexture = (int)Math.Abs(timeDelta / m_changeTextureInterval);

            if (m_currentTexture >= m_textures.Count)
            {
                if (m_repeat)
                    m_currentTexture %=  m_textures.Count;
                else
                {
                    Finish();
                    m_currentTexture = m_textures.Count - 1;
                }
            }

            // Runs after the clamp above has already capped the index below Count whenever Count
            // is non-zero, so with non-zero Count this branch is never taken; finishing a
            // non-repeating run comes from the clamp above and the lifetime check below.
            if (!m_repeat && m_currentTexture >= m_textures.Count)
            {
                Finish();
                m_currentTexture = m_textures.Count - 1;
            }

            // Finish only raises the animation's Finished flag; frames keep updating afterwards.
            if (m_lifeTime > 0f && timeDelta > m_lifeTime)
                Finish();   
            
            if (m_textures.Count > 0)
            {
                m_texture = m_textures[m_currentTexture];
                // in case thta we clicked away the texture from our atlas
                if (m_textureAtlasManager.GetAtlasTexture(m_textureNames[m_currentTexture], ref m_atlasTextureStruct))
                    m_useAtlas = true;
            }
        }

        public override void AddParameter(InstanceParameter parameter)
        {
            switch (parameter.name)
            {
                case "Repeat":
                    m_repeat = (bool)parameter.value;
                    break;
                case "LifeTime":
                    m_lifeTime = (float)parameter.value;
                    break;
                case "AnimationTexture":
                    m_textureNames.Add((string)parameter.value);
                    break;
                case "Interval":
                    // Read as a float, then widened to the double interval.
                    m_changeTextureInterval = (float)parameter.value;
                    break;
                case "TextureArray":
                    // Clearing first makes the array replace the existing frame list; each entry
                    // goes back through this override, so "AnimationTexture" entries append and
                    // other names still reach the base class.
                    m_textureNames.Clear();
                    var paramArray = (ParameterArray)parameter.value;
                    foreach (var param in paramArray.List)
                        AddParameter(param);
                    break;
            }

            // Frames are reloaded only after initialization; before that, Initialize loads them.
            if (m_initialized && parameter.name == "TextureArray")
                LoadTextures();
            
            // Every parameter also goes to the base, which handles the shared names and re-runs
            // InitializeTexture once initialized.
            base.AddParameter(parameter);
        }

        protected void Finish()
        {
            m_animation.Finished = true;
        }
    }
}
