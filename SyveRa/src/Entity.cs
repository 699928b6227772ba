using System;
using System.Collections.Generic;

namespace SyveRa
{
    /// <summary>
    /// Base of the runtime entities: named properties, modules and modifiers, driven through the
    /// entity's lifecycle. On each update the modifiers run before the modules.
    /// </summary>
    public abstract class Entity : IDynamicEntity
    {
        [Inject]
        public NinjectKernelWrapper m_kernelWrapper { protected get; set; }

        protected string m_name;
        protected string m_managerName;
        protected bool m_dead;

        protected Dictionary<string, IProperty> m_properties = new Dictionary<string, IProperty>();
        protected List<IModule> m_modules = new List<IModule>();
        protected List<IModifier> m_modifiers = new List<IModifier>();

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public bool Dead
        {
            get { return m_dead; }
            set { m_dead = value; }
        }

        public string ManagerName
        {
            get { return m_managerName; }
            set { m_managerName = value; }
        }

        /// <summary>
        /// A property with a name already present replaces the earlier one, so blueprint values
        /// replace the defaults an entity starts with.
        /// </summary>
        public void AddProperty(IProperty property)
        {
            m_properties[property.Name] = property;
        }

        public void SetPropertyByName(string propertyName, IProperty property)
        {
            m_properties[propertyName] = property;
        }

        /// <summary>
        /// An unknown name returns null.
        /// </summary>
        public IProperty GetPropertyByName(string name)
        {
            IProperty property;
            if (m_properties.TryGetValue(name, out property))
            {
                return property;
            }
            return null;
        }

        public void ForeachProperty(Action<IProperty> action)
        {
            m_properties.Values.ForEach(action);
        }

        /// <summary>
        /// Modules and modifiers are looked up by their name.
        /// </summary>
        public IParametrizable GetParameterContainer(string typeClassString, string idName)
        {
            IParametrizable container = GetModuleByName(idName);
            if (container == null)
            {
                container = GetModifierByName(idName);
            }
            return container;
        }

        public IModule GetModuleByGuid(string guid)
        {
            return m_modules.Find(module => module.Guid == guid);
        }

        public IModule GetModuleByName(string name)
        {
            return m_modules.Find(module => module.Name == name);
        }

        /// <summary>
        /// Returns the first module of the type or of a type derived from it.
        /// </summary>
        public IModule GetModuleByType(Type type)
        {
            return m_modules.Find(module => type.IsInstanceOfType(module));
        }

        /// <summary>
        /// The caller registers the entity with the module.
        /// </summary>
        public void AddModule(IModule module)
        {
            m_modules.Add(module);
        }

        public IModifier GetModifierByGuid(string guid)
        {
            return m_modifiers.Find(modifier => modifier.Guid == guid);
        }

        public IModifier GetModifierByName(string name)
        {
            return m_modifiers.Find(modifier => modifier.Name == name);
        }

        public void AddModifier(IModifier modifier)
        {
            m_modifiers.Add(modifier);
            modifier.Register(this);
        }

        public virtual void Initialize()
        {
            m_modifiers.ForEach(modifier => modifier.Initialize());
            m_modules.ForEach(module => module.Initialize());
        }

        public virtual void OnStart()
        {
            m_modifiers.ForEach(modifier => modifier.OnStart());
            m_modules.ForEach(module => module.OnStart());
        }

        public virtual void OnEnd()
        {
            m_modifiers.ForEach(modifier => modifier.OnEnd());
            m_modules.ForEach(module => module.OnEnd());
        }

        /// <summary>
        /// Only active modifiers and modules are updated.
        /// </summary>
        public virtual void Update()
        {
            foreach (IModifier modifier in m_modifiers)
            {
                if (modifier.Active)
                {
                    modifier.Update();
                }
            }

            foreach (IModule module in m_modules)
            {
                if (module.Active)
                {
                    module.Update();
                }
            }
        }

        public virtual void Draw()
        {
            foreach (IModule module in m_modules)
            {
                if (module.Active)
                {
                    module.Draw();
                }
            }
        }

        /// <summary>
        /// Properties go back to their initial values, modifiers and modules replay their initial
        /// parameters.
        /// </summary>
        public virtual void Reset()
        {
            foreach (IProperty property in m_properties.Values)
            {
                property.Reset();
            }
            m_modifiers.ForEach(modifier => modifier.Reset());
            m_modules.ForEach(module => module.Reset());
        }

        public void Recycle()
        {
            Reset();
        }

        /// <summary>
        /// The copy is made by the kernel under this entity's class name, filled with copies of the
        /// properties, modules and modifiers, and initialized.
        /// </summary>
        public IDynamicEntity Clone()
        {
            Entity clone = (Entity)m_kernelWrapper.GetKernel().GetNamed<IDynamicEntity>(GetType().Name);
            CopyTo(clone);
            clone.Initialize();
            return clone;
        }

        protected virtual void CopyTo(Entity clone)
        {
            clone.m_name = m_name;
            clone.m_managerName = m_managerName;
            clone.m_dead = m_dead;

            foreach (IProperty property in m_properties.Values)
            {
                clone.AddProperty(property.Clone());
            }

            foreach (IModule module in m_modules)
            {
                IModule moduleClone = module.Clone();
                moduleClone.Name = module.Name;
                moduleClone.Guid = module.Guid;
                clone.AddModule(moduleClone);
                moduleClone.Register(clone);
            }

            foreach (IModifier modifier in m_modifiers)
            {
                IModifier modifierClone = modifier.Clone();
                modifierClone.Name = modifier.Name;
                modifierClone.Guid = modifier.Guid;
                clone.AddModifier(modifierClone);
            }
        }

        public virtual void Dispose()
        {
        }
    }
}
