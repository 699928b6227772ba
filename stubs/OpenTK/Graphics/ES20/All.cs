// Stand-in for OpenTK's OpenGL ES 2.0 binding (OpenTK.Graphics.ES20.All): the GL enum values the
// engine's sprite batcher and sampler activator pass, with their GL numbers.
namespace OpenTK.Graphics.ES20
{
    public enum All
    {
        One = 1,
        Triangles = 0x0004,
        Cw = 0x0900,
        CullFace = 0x0B44,
        Blend = 0x0BE2,
        Texture2D = 0x0DE1,
        UnsignedShort = 0x1403,
        Float = 0x1406,
        Nearest = 0x2600,
        Linear = 0x2601,
        NearestMipmapNearest = 0x2700,
        LinearMipmapLinear = 0x2703,
        TextureMagFilter = 0x2800,
        TextureMinFilter = 0x2801,
        TextureWrapS = 0x2802,
        TextureWrapT = 0x2803,
        Repeat = 0x2901,
        SrcAlpha = 0x0302,
        OneMinusSrcAlpha = 0x0303,
        FuncAdd = 0x8006,
        ClampToEdge = 0x812F,
        Texture0 = 0x84C0,
        MirroredRepeat = 0x8370,
        FragmentShader = 0x8B30,
        VertexShader = 0x8B31,
        CompileStatus = 0x8B81,
        LinkStatus = 0x8B82,
        InfoLogLength = 0x8B84,
    }
}
