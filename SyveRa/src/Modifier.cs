/*
 * Base for modifiers attached to a property container: Register binds the parent, Initialize and
 * OnStart prepare the modifier, Update runs each frame and Reset returns it to its starting state.
 * Parameters arrive by name through AddParameter. Reset replays those recorded with
 * AddInitialParameter and restores the active flag captured at OnStart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SyveRa
{
    public abstract class Modifier : IModifier, IParametrizable, INamedObject
    {
        protected string m_Name;

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private string m_guid;

        public string Guid
        {
            get { return m_guid; }
            set { m_guid = value; }
        }

        protected IPropertyContainer m_parent;

        protected IDynamicEntity m_dynob;

        /// <summary>
        /// Active flag captured by OnStart and restored by Reset; true until OnStart first runs.
        /// </summary>
        private bool m_InitialActive;

        private bool m_active = true;

        protected List<InstanceParameter> m_initialParameterList = new List<InstanceParameter>();

        public bool Active
        {
            get { return m_active; }
            set { m_active = value; }
        }

        public Modifier()
        {
            m_InitialActive = true;
        }

        /// <summary>
        /// Copies only the name and the active flag; guid, parent and the recorded parameters are
        /// not taken over.
        /// </summary>
        public Modifier(Modifier m)
        {
            m_Name = m.m_Name;
            m_active = m.m_active;
        }

        public abstract IModifier Clone();

        public virtual void AddParameter(InstanceParameter parameter)
        {
            if (parameter.name == "Active")
            {
                m_active = (bool)parameter.value;
                AddInitialParameter(parameter);
            }
        }

        public virtual void Register(IPropertyContainer parent)
        {
            m_parent = parent;
            // m_dynob is set only when the parent is also a dynamic entity; otherwise it keeps its
            // earlier value.
            if (parent is IDynamicEntity)
            {
                m_dynob = (IDynamicEntity)parent;
            }
        }

        public virtual void Update()
        {
        }

        public virtual void OnLoad()
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void OnStart()
        {
            m_InitialActive = m_active;
        }

        public virtual void OnEnd()
        {
        }

        public virtual void Reset()
        {
            // Recorded parameters are replayed after the snapshot, so a recorded Active value
            // wins: loaded as false, set true before OnStart so the snapshot is true, Reset still
            // ends with false.
            m_active = m_InitialActive;
            foreach (InstanceParameter parameter in m_initialParameterList)
            {
                AddParameter(parameter);
            }
        }

        protected void AddInitialParameter(InstanceParameter parameter)
        {
            // Records only the first parameter of each name, so replaying in Reset adds nothing.
            if (!m_initialParameterList.Any(p => p.name == parameter.name))
            {
                m_initialParameterList.Add(parameter);
            }
        }

        public override string ToString()
        {
            return m_Name;
        }

        public virtual void UpdateXml(XElement xml)
        {
        }
    }
}
