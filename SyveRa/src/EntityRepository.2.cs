/*
 * Holds game data from XML in four name-keyed dictionaries: blueprint elements by name, lists of
 * instance elements by entity_name, group elements by name, and a pool of built entities by guid.
 * GetGroup flattens a stored group into a list of elements the level loader reads: sub-group
 * references, instances, global properties wrapped as instances, and raw modifiers.
 * AddDynobToManager hands a built entity to the entity manager named by its ManagerModule, or else
 * by its own ManagerName.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Linq;

namespace SyveRa
{
    // The repository stores blueprint and instances of the game  
    // data instance of game data IGameData
    public class EntityRepository : IEntityRepository
    {
        //
        // Pool is used for caching modified entity prototypes
        //
        public void AddToPool(string guid, IDynamicEntity dynob)
        {
            // The indexer overwrites an entry with the same guid instead of throwing.
            m_pool[guid] = dynob;
        }

        public bool PoolContains(string guid)
        {
            return m_pool.ContainsKey(guid);
        }

        public IDynamicEntity GetFromPool(string guid)
        {
            if (m_pool.ContainsKey(guid))
            {
                return m_pool[guid];
            }
            return null;
        }

        /// <summary>
        /// Only instances are dropped. Blueprints, groups and the pool remain.
        /// </summary>
        public void ClearInstances()
        {
            m_instances.Clear();
        }

        /// <summary>
        /// Groups and the pool survive this call.
        /// </summary>
        public void ClearAll()
        {
            m_instances.Clear();
            m_blueprints.Clear();
        }

        public void AddBlueprint(XElement blueprint)
        {
            // Needs a name attribute, because Attribute returns null and reading Value then
            // throws. A later blueprint with the same name replaces the earlier one.
            m_blueprints[blueprint.Attribute("name").Value] = blueprint;
        }

        public XElement GetBlueprint(string name)
        {
            if (m_blueprints.ContainsKey(name))
            {
                return m_blueprints[name];
            }
            return null;
        }

        /// <summary>
        /// Instances sharing an entity_name accumulate in one list, in the order they were added.
        /// </summary>
        public void AddInstance(XElement instance)
        {
            string name = instance.Attribute("entity_name").Value;
            if (m_instances.ContainsKey(name))
            {
                m_instances[name].Add(instance);
            }
            else
            {
                List<XElement> list = new List<XElement>();
                list.Add(instance);
                m_instances[name] = list;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so changes made by the caller alter the repository.
        /// Returns null when the name is unknown.
        /// </summary>
        public List<XElement> GetInstances(string name)
        {
            if (m_instances.ContainsKey(name))
            {
                return m_instances[name];
            }
            return null;
        }

        public void AddGroup(XElement group)
        {
            string name = group.Attribute("name").Value;
            m_groups[name] = group;
        }

        /// <summary>
        /// Always returns a list, which is empty for an unknown group name. Entries come in this
        /// order: sub-group references, instances, global properties, then modifiers.
        /// </summary>
        public List<XElement> GetGroup(string name)
        {
            List<XElement> list = new List<XElement>();

            if (m_groups.ContainsKey(name))
            {
                // First instances belonging to the group
                var group = m_groups[name];
                foreach (var subGroup in group.Elements("group"))
                {
                    // A sub-group becomes a tmp element carrying its name and optional namespace.
                    // The tmp name keeps these references apart from instance entries.
                    XElement element = new XElement("tmp", subGroup.Attribute("name"));
                    XAttribute namespaceAttribute = subGroup.Attribute("namespace");
                    if (null != namespaceAttribute)
                    {
                        element.SetAttributeValue("namespace", namespaceAttribute.Value);
                    }
                    list.Add(element);
                }
                foreach (var instance in group.Elements("instance"))
                {
                    // Only the namespace and entity_name attributes, plus a modifiers child, are
                    // carried over. Other attributes of the source instance are dropped.
                    XElement element = new XElement("instance");
                    // Set the namespace attribute
                    var namespaceAttribute = instance.Attribute("namespace");
                    if (namespaceAttribute != null)
                    {
                        element.SetAttributeValue("namespace", namespaceAttribute.Value);
                    }
                    element.SetAttributeValue("entity_name", instance.Attribute("entity_name").Value);
                    // Add modifiers to it if they exist
                    var modifiersElement = instance.Element("modifiers");

                    if (modifiersElement != null)
                    {
                        // The modifiers element already has a parent, so LINQ to XML adds a copy
                        // and the stored group keeps its own.
                        element.Add(modifiersElement);
                    }
                    list.Add(element);
                }
                // Make a copy of the individual global properties to the family instance list
                foreach (var globalProperty in group.Elements("global_property"))
                {
                    // A global property is wrapped as an instance of its entity_name. The marker
                    // modifier comes first, followed by a copy of the global_property element.
                    XElement element = new XElement("instance");
                    // Set the namespace attribute
                    var namespaceAttribute = globalProperty.Attribute("namespace");
                    if (namespaceAttribute != null)
                    {
                        element.SetAttributeValue("namespace", namespaceAttribute.Value);
                    }

                    element.SetAttributeValue("entity_name", globalProperty.Attribute("entity_name").Value);

                    // Add '__parent_instance__' global
                    XElement modifiers = new XElement("modifiers");
                    XElement modifier = new XElement("modifier");
                    modifier.SetAttributeValue("type", "boolproperty");
                    modifier.SetAttributeValue("category", "{__parent_instance__}");
                    modifier.SetAttributeValue("name", "value");
                    modifier.SetAttributeValue("value", "true");
                    modifiers.Add(modifier);

                    element.Add(modifiers);
                    // Clone the global property to the family instance
                    element.Add(globalProperty);

                    // Add it to the list return to the level loader
                    list.Add(element);
                }
                // Make a copy of the individual modifiers to the family instance list
                foreach (var modifier in group.Elements("modifier"))
                {
                    // Modifiers are added as the stored elements themselves, not copies, so
                    // changes to these list items also change the stored group.
                    list.Add(modifier);
                }
            }
            return list;
        }

        public void AddDynobToManager(IDynamicEntity dynob)
        {
            // An entity whose ManagerModule carries a manager_name property goes to that manager.
            // Otherwise it falls back to its own ManagerName.
            if(dynob.HasModuleProperty(typeof(ManagerModule), "manager_name"))
            {
                // Find the right entity manager
                var managerName = ((ManagerModule)dynob.GetModuleByType(typeof(ManagerModule))).ManagerName;
                var entityManager = BelbedorCore.Instance.Reg.GetEntityManager(managerName);

                if (entityManager == null)
                {
                    var exceptionName = "Entity manager with name " + managerName + " not found";
                    if (Helper.Debug())
                        throw new Exception(exceptionName);
                    else
                        Logger.getLogger().Error(exceptionName);
                }
                else
                {
                    // Add it to the entity manager
                    entityManager.Add(dynob);
                }
            }
            else
            {
                var defaultManager = dynob.ManagerName;

                var entityManager = BelbedorCore.Instance.Reg.GetEntityManager(defaultManager);

                if (entityManager == null)
                {
                    var exceptionName = "Entity manager with name " + defaultManager + " not found";
                    if (Helper.Debug())
                        throw new Exception(exceptionName);
                    else
                        Logger.getLogger().Error(exceptionName);
                }
                else
                {
                    // Add it to the entity manager
                    entityManager.Add(dynob);
                }
            }
        }

        public void ForEachBlueprint(Action<XElement> action)
        {
            // ToList takes a snapshot, so the action may change m_blueprints without breaking the
            // enumeration.
            m_blueprints.Values.ToList().ForEach(action);
        }

        private IDictionary<string, IDynamicEntity> m_pool = new Dictionary<string, IDynamicEntity>();
        private IDictionary<string, XElement> m_blueprints = new Dictionary<string, XElement>();
        private IDictionary<string, List<XElement>> m_instances = new Dictionary<string, List<XElement>>();
        private IDictionary<string, XElement> m_groups = new Dictionary<string, XElement>();
    }
}
