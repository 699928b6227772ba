/*
 * Reads atlas files, optionally under a scope, and looks up a texture path by filling the ref
 * struct, with a bool result.
 */
namespace SyveRa
{
    public interface ITextureAtlasManager
    {
        void ReadAtlasFile(string atlasFile, string scope);

        void ReadAtlasFiles();

        void Clear();

        bool GetAtlasTexture(string texturePath, ref AtlasTextureStruct textureStruct);
    }
}
