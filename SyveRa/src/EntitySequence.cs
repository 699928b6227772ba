/*
 * A timed sequence that owns one dynamic entity plus modifiers and modules keyed by Guid, and
 * forwards lifecycle calls to them. Property parameters added before Initialize are buffered and
 * then applied to the entity that Initialize creates by name. Initialize registers and initializes
 * the modifiers, then the modules. During Update, path modifiers receive the running time, and
 * modules switch on and off by their own start time and duration. Offset and mirror calls adjust
 * the position path relative to values recorded when it was added. The Xml variants also append
 * the element to this sequence's stored XML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SyveRa
{
    public class EntitySequence : Sequence, IEntitySequence
    {
        [Inject]
        public IEntityFactory m_entityFactory { protected get; set; }

        [Inject]
        public ILogger m_logger { private get; set; }

        [Inject]
        public IRankManager m_rankManager { protected get; set; }

        protected string m_entityName;
        protected bool m_initialized;
        private IDynamicEntity m_entity;
        protected List<InstanceParameter> m_propertyParameter = new List<InstanceParameter>();
        private Dictionary<string, ISequenceModule> m_modules = new Dictionary<string, ISequenceModule>();
        protected Dictionary<string, IModifier> m_modifiers = new Dictionary<string, IModifier>();

        public string EntityName
        {
            get { return m_entityName; }
            set { m_entityName = value; }
        }

        public void AddModule(ISequenceModule module)
        {
            // Dictionary.Add throws on a duplicate Guid, and in that case the module is not
            // registered.
            m_modules.Add(module.Guid, module);
            module.RegisterSequence(this);
        }

        public void DeleteModule(ISequenceModule module)
        {
            m_modules.Remove(module.Guid);
        }

        public ISequenceModule GetModuleByGuid(string guid)
        {
            ISequenceModule module;
            if (m_modules.TryGetValue(guid, out module))
            {
                return module;
            }
            return null;
        }

        public void ForeachModule(System.Action<ISequenceModule> action)
        {
            m_modules.Values.ForEach((ISequenceModule module) => { action(module); });
        }

        public string MakeUniqueModuleName(string newModuleName)
        {
            return newModuleName;
        }

        /// <summary>
        /// Holds the last Vector2Path added for "position", together with its offset and mirror at
        /// that moment; the Set/Get offset and mirror methods work relative to these.
        /// </summary>
        Vector2Path m_positionModifier;
        Microsoft.Xna.Framework.Vector2 m_originalOffset;
        bool m_originalMirror;

        public void SetOffset(Microsoft.Xna.Framework.Vector2 offset)
        {
            if (m_positionModifier != null)
            {
                // Offsets are not cumulative. With an original offset of (10,0), SetOffset((5,2))
                // gives (15,2), and GetOffset returns (5,2).
                m_positionModifier.Offset = m_originalOffset + offset;
            }
        }

        public Microsoft.Xna.Framework.Vector2 GetOffset()
        {
            if (m_positionModifier != null)
            {
                return m_positionModifier.Offset - m_originalOffset;
            }
            else
            {
                return Microsoft.Xna.Framework.Vector2.Zero;
            }
        }

        public void SetMirror(bool mirror)
        {
            if (m_positionModifier != null)
            {
                // Mirroring is relative to the original flag. SetMirror(true) inverts it and
                // GetMirror undoes that inversion. Without a position path, setting does nothing
                // and getting returns false.
                m_positionModifier.Mirror = mirror ? !m_originalMirror : m_originalMirror;
            }
        }

        public bool GetMirror()
        {
            if (m_positionModifier != null)
            {
                if (m_originalMirror)
                {
                    return !m_positionModifier.Mirror;
                }
                else
                {
                    return m_positionModifier.Mirror;
                }
            }
            return false;
        }

        public void AddModifier(IModifier modifier)
        {
            // A duplicate Guid throws here, before the type check, so it never replaces the
            // recorded position path.
            m_modifiers.Add(modifier.Guid, modifier);

            if (modifier is Vector2Path)
            {
                if ((modifier as Vector2Path).PropertyName == "position")
                {
                    m_positionModifier = modifier as Vector2Path;
                    m_originalOffset = m_positionModifier.Offset;
                    m_originalMirror = m_positionModifier.Mirror;
                }
            }
        }

        public void DeleteModifier(IModifier modifier)
        {
            m_modifiers.Remove(modifier.Guid);
        }

        public IModifier GetModifierByGuid(string guid)
        {
            IModifier modifier;
            if (m_modifiers.TryGetValue(guid, out modifier))
            {
                return modifier;
            }
            return null;
        }

        public void ForeachModifier(System.Action<IModifier> action)
        {
            m_modifiers.Values.ForEach((IModifier modifier) => { action(modifier); });
        }

        public IDynamicEntity GetEntity()
        {
            return m_entity;
        }

        public void SetEntity(IDynamicEntity entity)
        {
            m_entity = entity;
        }

        public override void AddParameter(InstanceParameter parameter)
        {
            base.AddParameter(parameter);

            // The entity name must arrive before Initialize, which creates the entity from it.
            if (parameter.name == "EntityName")
            {
                m_entityName = (string)parameter.value;
            }

            // Property parameters are buffered before initialization. Afterwards, their string
            // value is passed at once to the parameter's own SetValueByString.
            if (parameter.type == typeof(Property))
            {
                if (!m_initialized)
                {
                    m_propertyParameter.Add(parameter);
                }
                else
                {
                    parameter.SetValueByString((string)parameter.value);
                }

            }
        }

        public override void Initialize()
        {
            m_entity = m_entityFactory.Create(m_entityName);

            foreach (InstanceParameter parameter in m_propertyParameter)
            {
                m_entity.GetPropertyByName(parameter.name).SetValueByString((string)parameter.value);
            }

            // Every modifier is registered with the entity before its own Initialize, and all
            // modifiers come before any module.
            m_modifiers.ForEach((modifier) =>
            {
                modifier.Value.Register(m_entity);
                modifier.Value.Initialize();
            });

            m_modules.ForEach((module) =>
            {
                module.Value.Register(m_entity);
                module.Value.Initialize();
            });
            
            m_initialized = true;
        }

        public override void OnStart()
        {
            // A minimum rank of -1 means there is no rank limit. Below the limit, the sequence and
            // its entity are marked dead and nothing is started.
            if (m_minRank != -1 && m_rankManager.CurrentRank < m_minRank)
            {
                Dead = true;
                Active = false;
                GetEntity().Dead = true;
            }
            else
            {
                base.OnStart();
                m_entity.OnStart();

                foreach (var modifier in m_modifiers)
                {
                    modifier.Value.OnStart();
                }

                foreach (var module in m_modules)
                {
                    // Modules start inactive, so Update calls OnStart on each only when its time
                    // window is entered.
                    module.Value.Active = false;
                }
            }
        }

        public override void OnEnd()
        {
            base.OnEnd();
            m_entity.OnEnd();

            foreach (var modifier in m_modifiers)
            {
                modifier.Value.OnEnd();
            }

            // OnEnd reaches every module, whether it is active or not.
            foreach (var module in m_modules)
            {
                module.Value.OnEnd();
            }
        }

        public override void Reset()
        {
            base.Reset();
            m_entity.Reset();

            foreach (var modifier in m_modifiers)
            {
                modifier.Value.Reset();
            }

            // Clearing Dead lets Update and Draw run this sequence again.
            Dead = false;
        }

        public override void Update()
        {
            if (!Dead)
            {
                base.Update();

                // Entity death marks the sequence dead, but the rest of this frame's update still
                // runs. From the next frame, Update and Draw skip it.
                if (m_entity.Dead)
                {
                    Dead = true;
                }

                m_entity.Update();

                foreach (var modifier in m_modifiers)
                {
                    if (modifier.Value is IPathModifier)
                    {
                        (modifier.Value as IPathModifier).Update(m_runningTime);
                    }
                    else
                    {
                        modifier.Value.Update();
                    }
                }

                foreach (var item in m_modules)
                {
                    // Module times are in seconds and running time is in milliseconds. Start 2
                    // with duration 1.5 is active for 2000..3500 inclusive. OnStart fires once on
                    // entry and OnEnd once on exit.
                    if (m_runningTime >= item.Value.StartTime * 1000 && m_runningTime <= (item.Value.StartTime + item.Value.Duration) * 1000)
                    {
                        if (!item.Value.Active)
                        {
                            item.Value.Active = true;
                            item.Value.OnStart();
                        }

                        item.Value.Update();
                    }
                    else
                    {
                        if (item.Value.Active)
                        {
                            item.Value.Active = false;
                            item.Value.OnEnd();
                        }
                    }
                }
            }
        }

        public override void Draw()
        {
            if (!Dead)
            {
                base.Draw();

                m_entity.Draw();

                foreach (var module in m_modules)
                {
                    if (module.Value.Active)
                    {
                        module.Value.Draw();
                    }
                }
            }
        }

        public override InstanceParameter GetInstanceParameter(string parameterName)
        {
            XElement instanceXml = m_sequenceFactory.GetSequenceXmlByGuid(m_guid);

            // First throws if no Parameter element has that name attribute.
            XElement paraXml = instanceXml.Elements("Parameter").First((para) =>
            {
                return para.Attribute("name").Value == parameterName;
            });
            
            return InstanceParameter.GetParameter(paraXml, m_entity);
        }

        public void AddModifierAndXml(XElement modifierXml, IModifier modifier)
        {
            AddModifier(modifier);

            // The element goes under ModifierList, which is created the first time it is needed.
            XElement instanceXml = m_sequenceFactory.GetSequenceXmlByGuid(m_guid);
            XElement moduleListXml = instanceXml.Element("ModifierList");

            if (moduleListXml == null)
            {
                moduleListXml = new XElement("ModifierList");
                instanceXml.Add(moduleListXml);
            }

            moduleListXml.Add(modifierXml);
        }

        public void AddModuleAndXml(XElement moduleXml, ISequenceModule module)
        {
            AddModule(module);

            XElement instanceXml = m_sequenceFactory.GetSequenceXmlByGuid(m_guid);
            // The element goes under ModuleList, which is created the first time it is needed.
            XElement moduleListXml = instanceXml.Element("ModuleList");

            if (moduleListXml == null)
            {
                moduleListXml = new XElement("ModuleList");
                instanceXml.Add(moduleListXml);
            }

            moduleListXml.Add(moduleXml);
        }
    }
}
