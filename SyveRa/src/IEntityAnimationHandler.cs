/*
 * Contract for the holder of an entity's animations. It is registered with its entity, sets and
 * reports the current animation by name, returns animations by name, and has lifecycle, update,
 * draw and iteration calls.
 */
using System;

namespace SyveRa
{
    public interface IEntityAnimationHandler
    {
        void Register(IDynamicEntity2D entity);
        IDynamicEntity2D GetEntity();

        void SetAnimation(string animationName);
        string GetAnimation();
        IAnimation GetAnimation(string animationString);

        void Initialize();
        void OnStart();
        void AddAnimation(IAnimation animation);

        void Update();
        void Draw();

        void ForeachAnimation(Action<IAnimation> animationAction);
    }
}
