/*
 * Base for modules bound to a dynamic entity. Register stores the entity, AddParameter takes named
 * parameters, and Reset replays the recorded ones to restore their last recorded values. Finish
 * and the Active setter both switch the module off.
 */
using System;
using System.Collections.Generic;

namespace SyveRa
{
    public abstract class Module : IModule, IParametrizable, INamedObject
    {
        protected string m_Name;

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        protected string m_guid;

        public string Guid
        {
            get { return m_guid; }
            set { m_guid = value; }
        }

        protected bool m_active = true;

        public bool Active
        {
            get { return m_active; }
            set { m_active = value; }
        }

        protected IDynamicEntity m_entity;

        protected List<InstanceParameter> m_initialParameterList = new List<InstanceParameter>();

        public abstract IModule Clone();

        public virtual void AddParameter(InstanceParameter parameter)
        {
            if (parameter.name == "Active")
            {
                Active = (bool)parameter.value;
                AddInitialParameter(parameter);
            }
        }

        public virtual void Update()
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnEnd()
        {
        }

        public virtual void Reset()
        {
            // The list is copied because replaying calls AddInitialParameter, which removes and
            // re-appends each entry; iterating the copy replays every parameter once, and a list
            // [A, B] passes through [B, A] and ends as [A, B].
            List<InstanceParameter> recorded = new List<InstanceParameter>(m_initialParameterList);
            for (int i = 0; i < recorded.Count; i++)
            {
                AddParameter(recorded[i]);
            }
        }

        protected void AddInitialParameter(InstanceParameter parameter)
        {
            // Keeps only the latest parameter of each name, so a later value replaces the earlier
            // record.
            m_initialParameterList.RemoveAll(p => p.name == parameter.name);
            m_initialParameterList.Add(parameter);
        }

        public void Register(IDynamicEntity dynob)
        {
            m_entity = dynob;
        }
		
		public void Finish()
		{
			// Only clears the active flag; OnEnd is not called here.
			m_active = false;
		}

        public virtual void Draw()
        {
        }
    }
}
