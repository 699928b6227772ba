/*
 * Contract implemented by EntityRepository: a guid-keyed pool of built entities, name-keyed
 * blueprint, instance and group XML stores, hand-off of entities to their manager, and iteration
 * over blueprints.
 */
using System;
using System.Collections.Generic;

using System.Xml.Linq;

namespace SyveRa
{
    public interface IEntityRepository
    {
        void AddToPool(string guid, IDynamicEntity dynob);
        bool PoolContains(string guid);
        IDynamicEntity GetFromPool(string guid);
        void ClearInstances();
        void ClearAll();
        void AddBlueprint(XElement blueprint);
        XElement GetBlueprint(string name);
        void AddInstance(XElement instance);
        List<XElement> GetInstances(string name);
        void AddGroup(XElement group);
        List<XElement> GetGroup(string name);

        void AddDynobToManager(IDynamicEntity dynob);

        void ForEachBlueprint(Action<XElement> action);
    }
}
