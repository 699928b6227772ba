/*
 * Contract for a named entity manager that can create or accept entities and has initialize,
 * update and draw hooks.
 */
using System;

namespace SyveRa
{
    public interface IEntityManager
    {
        IDynamicEntity Create();
        void Add(IDynamicEntity dynob);

        String Name { get; set; }

        void Initialize();
        void Update();
        void Draw();
    }
}
