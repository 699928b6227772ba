/*
 * Contract for a frame rate display with a target rate and update and draw hooks.
 */
namespace SyveRa
{
    public interface IFramerateDisplay
    {
        void Draw();
        float TargetFramerate { get; set; }
        void Update();
    }
}
