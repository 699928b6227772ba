/*
 * Single-method contract for anything that accepts child animations.
 */
namespace SyveRa
{
    public interface IAnimationContainer
    {
        void AddAnimation(IAnimation animation);
    }
}
