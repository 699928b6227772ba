/*
 * Keeps a list of prebuilt entities of one named type, created through the injected factory, and
 * hands them out from the end of the list. When the last one is taken, GetDynob refills the list
 * by calling Initialize again and initializes each new entity. Initialize(name, listSize,
 * initialCacheSize) must run before GetDynob or Peek.
 */
using System;
using System.Collections.Generic;



namespace SyveRa
{
    public class EntityCache : IEntityCache
    {
        /// <summary>
        /// Returns the first element, which is not the one GetDynob hands out next (that is the
        /// last). Indexing an empty list throws ArgumentOutOfRangeException.
        /// </summary>
        public IDynamicEntity Peek()
        {
            return m_cache[0];
        }

        public IDynamicEntity GetDynob()
        {
            // Empty cache: in debug builds the exception stops execution, otherwise the error is
            // logged and null is returned, so callers must accept null.
            if (m_cache.Count == 0)
            {
                var message = "An entity of the '" + m_entityName + "' type has been requested more often than there are instances in the file. The entities length was " + m_listSize + " and the initial cache size was " + m_initialCacheSize + ".";

                if (Helper.Debug())
                {
                    throw new Exception(message);
                }
                else
                {
                    Logger.getLogger().Error(message);
                }
                
                return null;
            }
            // Taking from the end avoids shifting the remaining elements.
            IDynamicEntity dynob = m_cache[m_cache.Count - 1];
            m_cache.RemoveAt(m_cache.Count - 1);
            // The refill reuses the stored name and sizes. Example: an initialCacheSize of 3 was
            // raised to 5, so 5 fresh entities are created and each is initialized here.
            if (m_cache.Count == 0)
            {
                Logger.getLogger().Info("Cache refilled for " + m_entityName + " at list size " + m_listSize);
                Initialize(m_entityName, m_listSize, m_initialCacheSize);
                foreach (var d in m_cache)
                {
                    d.Initialize();
                }
            }
            return dynob;
        }

        public void Initialize(string entityName, int listSize, int initialCacheSize)
        {
            m_entityName = entityName;
            m_listSize = listSize;
            // Clamps the size to at least m_minInitialCacheSize. Example: 3 becomes 5, while 8
            // stays 8.
            if (initialCacheSize < m_minInitialCacheSize)
            {
                m_initialCacheSize = m_minInitialCacheSize;
            }
            else
            {
                m_initialCacheSize = initialCacheSize;
            }
            List<IDynamicEntity> list = new List<IDynamicEntity>();
            IEntityFactory factory = m_entityFactory;
            for (int i = 0; i < m_initialCacheSize; i++)
            {
                IDynamicEntity newDynob = factory.Create(m_entityName);
                // Each new entity gets a bool property named dynamic set to false on its
                // StaticModule before it is cached.
                newDynob.GetModuleByType(typeof(StaticModule)).AddBoolProperty("dynamic", false);
                // At initation the new dynob is added as a list
                list.Add(newDynob);
            }
            // All initial clones are cached
            foreach (var dynob in list)
            {
                m_cache.Add(dynob);
            }
        }

        public void Foreach(Action<IDynamicEntity> action)
        {
            m_cache.ForEach(action);
        }

        [Inject]
        public IEntityFactory m_entityFactory { protected get; set; }

        private List<IDynamicEntity>        m_cache = new List<IDynamicEntity>();

        private string      m_entityName;

        private int         m_listSize;
        /// <summary>
        /// Lower bound for the cache size, so Initialize always creates at least five entities.
        /// </summary>
        private int         m_minInitialCacheSize = 5;
        private int         m_initialCacheSize;
    }
}
