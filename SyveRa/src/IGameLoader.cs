/*
 * Contract for a loader that loads game data, reports whether it has finished, and has update and
 * draw hooks.
 */
namespace SyveRa
{
    public interface IGameLoader
    {
        bool HasFinished();
        void LoadGameData();
    
        void Draw();
        void Update();
    }
}
