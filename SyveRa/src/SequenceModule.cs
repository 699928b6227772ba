using System;
using System.Collections.Generic;

namespace SyveRa
{
    /// <summary>
    /// Module driven by an entity sequence: it is active within its own time window (StartTime and
    /// Duration in seconds from the sequence start) and holds parameter events that fire at their
    /// Time (seconds from the module start). Without a Duration parameter it runs to the end of
    /// its sequence.
    /// </summary>
    public class SequenceModule : Module, ISequenceModule
    {
        [Inject]
        public IGameTime m_gameTime { protected get; set; }

        [Inject]
        public NinjectKernelWrapper m_kernelWrapper { protected get; set; }

        protected ISequence m_sequence;
        protected List<IParameterEvent> m_events = new List<IParameterEvent>();
        protected float m_startTime;
        protected float m_duration = float.MaxValue;
        protected bool m_repeat;

        public float StartTime
        {
            get { return m_startTime; }
            set { m_startTime = value; }
        }

        public float Duration
        {
            get { return m_duration; }
            set { m_duration = value; }
        }

        public void RegisterSequence(ISequence sequence)
        {
            m_sequence = sequence;
        }

        public ISequence GetSequence()
        {
            return m_sequence;
        }

        public void AddEvent(IParameterEvent ev)
        {
            m_events.Add(ev);
        }

        public void ForeachEvent(Action<IParameterEvent> action)
        {
            m_events.ForEach(action);
        }

        public void RemoveEventAtTime(float time)
        {
            m_events.RemoveAll(e => e.Time == time);
        }

        public void RemoveEventByGuid(string guid)
        {
            m_events.RemoveAll(e => e.Guid == guid);
        }

        public void ClearEvents()
        {
            m_events.Clear();
        }

        /// <summary>
        /// Handles Active, StartTime, Duration and Repeat; subclasses call this first.
        /// </summary>
        public override void AddParameter(InstanceParameter parameter)
        {
            base.AddParameter(parameter);

            switch (parameter.name)
            {
                case "StartTime":
                    m_startTime = (float)parameter.value;
                    break;
                case "Duration":
                    m_duration = (float)parameter.value;
                    break;
                case "Repeat":
                    m_repeat = (bool)parameter.value;
                    break;
            }
        }

        /// <summary>
        /// The copy is made by the kernel under this module's class name; it shares the events.
        /// </summary>
        public override IModule Clone()
        {
            SequenceModule clone = (SequenceModule)m_kernelWrapper.GetKernel().GetNamed<IModule>(GetType().Name);
            clone.m_Name = m_Name;
            clone.m_active = m_active;
            clone.m_startTime = m_startTime;
            clone.m_duration = m_duration;
            clone.m_repeat = m_repeat;
            clone.m_events.AddRange(m_events);
            return clone;
        }
    }
}
