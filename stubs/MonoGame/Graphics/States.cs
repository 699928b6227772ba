// Stand-in for MonoGame's Microsoft.Xna.Framework.Graphics render states and enums: each named
// state is one shared object, compared by reference.
namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// These carry no blend factors; MonoGame's shared blend states hold their source and
    /// destination blends.
    /// </summary>
    public class BlendState
    {
        public static readonly BlendState Opaque = new BlendState();
        public static readonly BlendState AlphaBlend = new BlendState();
        public static readonly BlendState Additive = new BlendState();
        public static readonly BlendState NonPremultiplied = new BlendState();

        private BlendState()
        {
        }
    }

    public class SamplerState
    {
        public static readonly SamplerState LinearClamp = new SamplerState(TextureFilter.Linear, TextureAddressMode.Clamp);

        private TextureFilter m_filter;
        private TextureAddressMode m_address;

        private SamplerState(TextureFilter filter, TextureAddressMode address)
        {
            m_filter = filter;
            m_address = address;
        }

        public TextureFilter Filter { get { return m_filter; } }
        public TextureAddressMode AddressU { get { return m_address; } }
        public TextureAddressMode AddressV { get { return m_address; } }
        public int MaxMipLevel { get { return 0; } }
    }

    public class DepthStencilState
    {
        public static readonly DepthStencilState None = new DepthStencilState();

        private DepthStencilState()
        {
        }
    }

    public class RasterizerState
    {
        public static readonly RasterizerState CullCounterClockwise = new RasterizerState();

        private RasterizerState()
        {
        }
    }

    public enum SpriteSortMode
    {
        Deferred,
        Texture,
        BackToFront,
        FrontToBack,
    }

    [System.Flags]
    public enum SpriteEffects
    {
        None = 0,
        FlipHorizontally = 1,
        FlipVertically = 2,
    }

    public enum TextureFilter
    {
        Linear,
        Point,
        Anisotropic,
    }

    public enum TextureAddressMode
    {
        Wrap,
        Clamp,
        Mirror,
    }
}
