/*
 * Loading screen with initialize, update and draw calls plus a settable FirstDraw flag.
 */
namespace SyveRa
{
    public interface ILoadingScreen
    {
        void Initialize();
        void Update();
        void Draw();

        bool FirstDraw { get; set; }
    }
}
