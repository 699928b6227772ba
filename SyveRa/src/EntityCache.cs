/*
 * Pools entities of one name; Initialize must run first. It creates one entity through the factory
 * and fills the pool with dead clones of it. GetDynob hands out the first dead entity after
 * recycling it, and creates and appends a new one only when none is dead. The pool therefore grows
 * on demand, and nothing is ever removed.
 */
using System.Collections.Generic;
using System;

namespace SyveRa
{
    public class EntityCache : IEntityCache
    {
        private string m_entityName;
        private List<IDynamicEntity> m_entities;

        [Inject]
        public IEntityFactory m_entityFactory { protected get; set; }

        public void Initialize(string entityName, int listSize, int initialCacheSize)
        {
            m_entityName = entityName;
            m_entities = new List<IDynamicEntity>(listSize);
            var firstDynob = m_entityFactory.Create(entityName);
            m_entities.Add(firstDynob);

            // Example: initialCacheSize 4 gives one created entity plus 3 dead clones; 0 or 1
            // gives only the first one.
            for(int i = 0; i< initialCacheSize - 1; ++i)
            {
                IDynamicEntity newDynob = null;
                newDynob = firstDynob.Clone();
                newDynob.Dead = true;

                m_entities.Add(newDynob);

                
            }
        }

        public IDynamicEntity Peek()
        {
            IDynamicEntity d = null;
            if(m_entities.Count > 0)
            {
                // Returns the first pooled entity, the one the factory created, without changing
                // its state.
                d = m_entities[0];
            }
            return d;
        }

        /// <summary>
        /// Get Dynob from the cache to put into the game. Or create a new one.
        /// </summary>
        /// <returns></returns>
		public IDynamicEntity GetDynob()
        {
            IDynamicEntity result = null;

            //find dead entity
            foreach (var dynob in m_entities)
            {
                if (dynob.Dead)
                {
                    result = dynob;
                    result.Recycle();
                    result.Dead = false;
                    break;
                }
            }

            if (result == null)
            {
                result = m_entityFactory.Create(m_entityName);
                m_entities.Add(result);
            }

            return result;
        }

        public void Foreach(Action<IDynamicEntity> action)
        {
            m_entities.ForEach(action);
        }
    }
}
