/*
 * Contract for named collision maps: load them from a file or a saved struct, check whether one
 * exists, and fetch it by name.
 */
using System;

namespace SyveRa
{
    public interface ICollisionMapManager
    {
        Boolean ExistsMap(String name);
        CollisionMapStruct GetCollisionMap(String name);
        void LoadCollsionMaps(String filename);
        void SetMaps(SaveCollisionMapStruct collisionMaps);
    }
}
