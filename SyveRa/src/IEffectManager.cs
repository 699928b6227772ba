/*
 * Contract for effects. Effect names are registered with a count, then effects are created on an
 * entity or at a position, with an optional duration or start time. The manager has update, draw,
 * reset, clear and EndThread calls.
 */
using System;

using Microsoft.Xna.Framework;

namespace SyveRa
{
    public interface IEffectManager
    {
        void Clear();
        void CreateEffect(String name, IDynamicEntity2D dynob, float duration);
        void CreateEffect(String name, IDynamicEntity2D dynob);
        void CreateEffect(String name, Vector2 position, float duration);
        void CreateTimedEffect(String name, Vector2 position, float duration, float startTime);
        void Draw();
        void Initialize();
        void RegisterEffect(String effectName, int count);
        void Reset();
        void Update(IGameState parentState);
        void EndThread();
    }
}
