/*
 * Contract for layered backgrounds. Layers are added with scroll and parallax factors, backgrounds
 * attach to a layer id, and the whole set can be updated, drawn with optional alpha and cleared.
 */
namespace SyveRa
{
    public interface IBackgroundManager
    {
        void Initialize();
        void AddBackground(BackGroundElementDefinition background, int layerId);
        void AddLayer(float scrollFactor, float parallaxFactor);
        void Update();
        void Draw();
        void Draw(float alpha);
        void SetLayerScrollSpeed(int layerId, float scrollFactor);
        void SetLayerParallax(int layerId, float parallax);
        void Clear();
    }
}
