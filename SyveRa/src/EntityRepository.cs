/*
 * Holds the data used to build entities. Blueprint XML elements are keyed by their name attribute,
 * and instance elements are grouped by the blueprint named in their entity attribute. It also
 * keeps group instance lists, a pool of live dynamic entities keyed by GUID, and the entity
 * managers. Instance and group lookups return a new empty list for an unknown key. GetBlueprint
 * and GetFromPool index directly, so they throw KeyNotFoundException on a missing key. ClearAll
 * empties every store except the groups.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace SyveRa
{
	public class EntityRepository : IEntityRepository
	{
		protected List<IEntityManager> m_managerList = new List<IEntityManager> ();
	
		// object pool
		protected Dictionary<string, IDynamicEntity> m_pool = new Dictionary<string, IDynamicEntity> ();
	
		public List<IEntityManager> ManagerList {
			get { return m_managerList; }
			set { m_managerList = value; }
		}
	
		public Dictionary<string, IDynamicEntity> Pool {
			get { return m_pool; }
			set { m_pool = value; }
		}
	
		// dynamic entity pool
		// ==================================================
	
		public void AddToPool (string guid, IDynamicEntity entity)
		{
			// Assigning through the indexer replaces any entity already pooled under the same GUID
			// instead of throwing.
			m_pool [guid] = entity;
		}
	
		public bool PoolContains (string guid)
		{
			return m_pool.ContainsKey (guid);
		}
	
		public IDynamicEntity GetFromPool (string guid)
		{
			return m_pool [guid];
		}
	
		// Blueprint
		// ==================================================
	
		private Dictionary<string, XElement> m_blueprint = new Dictionary<string, XElement> ();
	
		public Dictionary<string, XElement> Blueprints {
			get { return m_blueprint; }
		}
	
		public void ForEachBlueprint (Action<XElement> action)
		{
			m_blueprint.Values.ForEach (action);
		}
	
		// Instances
		// ==================================================
	
		private Dictionary<string, List<XElement>> m_instances = new Dictionary<string, List<XElement>> ();
	
		public Dictionary<string, List<XElement>> Instances {
			get { return m_instances; }
		}
	
		public void ClearInstances ()
		{
			m_instances.Clear ();
		}
	
		public void ClearAll ()
		{
			m_instances.Clear ();
			m_pool.Clear ();
			m_blueprint.Clear ();
			m_managerList.Clear ();
		}
	
		// Blueprint
		// ==================================================
	
		public void AddBlueprint (XElement blueprint)
		{
			string name = blueprint.Attribute ("name").Value;
		
			// The first blueprint with a given name is kept, and later ones with that name are
			// ignored.
			if (!m_blueprint.ContainsKey (name)) {
				m_blueprint.Add (name, blueprint);
			}
		}
	
		public XElement GetBlueprint (string name)
		{
			return m_blueprint [name];
		}
	
		// Instances
		// Instances are starting points for the initialisation
		// ==================================================
	
		public void AddInstance (XElement instance)
		{
			string blueprint = instance.Attribute ("entity").Value;
		
			// The list for a blueprint is created on its first instance, and later instances
			// append to it.
			if (!m_instances.ContainsKey (blueprint)) {
				List<XElement> list = new List<XElement> ();
				m_instances.Add (blueprint, list);
			}
		
			m_instances [blueprint].Add (instance);
		}
	
		public List<XElement> GetInstances (string name)
		{
			if (m_instances.ContainsKey (name)) {
				return m_instances [name];
			}
		
			return new List<XElement> ();
		}
	
		// GroupsDictionary
		// ==================================================
	
		private Dictionary<string, List<XElement>> m_groups = new Dictionary<string, List<XElement>> ();
		
		public void AddGroup (XElement group)
		{
			AddBlueprint (group);
		
			string groupName = group.Attribute ("name").Value;
		
			List<XElement> list = new List<XElement> ();
			// Dictionary.Add throws ArgumentException for a group name already added, but by then
			// AddBlueprint has already run for it.
			m_groups.Add (groupName, list);
			
			// Descendants gathers Instance elements at any depth under the group, not only direct
			// children.
			group.Descendants ("Instance").ForEach ((XElement entity) => {
				m_groups [groupName].Add (entity);
			});
		}
		
		public List<XElement> GetGroup (string name)
		{
			if (m_groups.ContainsKey (name)) {
				return m_groups [name];
			} else {
				return new List<XElement> ();
			}
		}
		
		public void AddDynobToManager (IDynamicEntity entity)
		{
			// The entity is added to every manager whose Name matches, so two managers sharing a
			// name each receive it. A null ManagerName adds it to none.
			if (entity.ManagerName != null) {
				m_managerList.ForEach (manager => {
					if (manager.Name == entity.ManagerName) {
						manager.Add (entity);
					}
				});
			}
		}
	}
}
