/*
 * Contract for a per-type pool of prebuilt entities, implemented by EntityCache.
 */
using System;

namespace SyveRa
{
    public interface IEntityCache
    {
        void Initialize(string entityName, int listSize, int initialCacheSize);
        IDynamicEntity Peek();
        IDynamicEntity GetDynob();
        void Foreach(Action<IDynamicEntity> action);
    }
}
