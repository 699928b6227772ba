/*
 * Contract that builds an entity from its type name. EntityCache uses it to fill its pool.
 */
using System;

namespace SyveRa
{
    public interface IEntityFactory
    {
        IDynamicEntity Create(String name);
    }
}
