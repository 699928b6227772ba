using System;
using System.Xml.Linq;

namespace SyveRa
{
    /// <summary>
    /// Base of the timed sequences. StartTime and Duration are seconds on the owner's timeline (a
    /// Duration of -1 never ends); the running time is milliseconds of level time since OnStart.
    /// The fixed parameters are TrackNumber, StartTime, Duration, Repeat and MinRank (-1 = all
    /// ranks).
    /// </summary>
    public abstract class Sequence : ISequence
    {
        [Inject]
        public ISequenceFactory m_sequenceFactory { protected get; set; }

        [Inject]
        public IGameTime m_gameTime { protected get; set; }

        protected string m_name;
        protected string m_guid;
        protected string m_linkedSequenceGuid;
        protected int m_trackId;
        protected bool m_dead;
        protected bool m_active;
        protected float m_startTime;
        protected float m_duration;
        protected bool m_repeat;
        protected int m_minRank = -1;
        protected ISequenceManager m_sequenceManager;

        protected float m_runningTime;
        protected float m_levelTimeAtStart;

        public string Name { get { return m_name; } set { m_name = value; } }
        public string Guid { get { return m_guid; } set { m_guid = value; } }
        public string LinkedSequenceGuid { get { return m_linkedSequenceGuid; } }
        public int TrackId { get { return m_trackId; } set { m_trackId = value; } }
        public bool Dead { get { return m_dead; } set { m_dead = value; } }
        public bool Active { get { return m_active; } set { m_active = value; } }
        public float StartTime { get { return m_startTime; } set { m_startTime = value; } }
        public float Duration { get { return m_duration; } set { m_duration = value; } }
        public bool Repeat { get { return m_repeat; } set { m_repeat = value; } }
        public ISequenceManager SequenceManager { get { return m_sequenceManager; } set { m_sequenceManager = value; } }

        public virtual void AddParameter(InstanceParameter parameter)
        {
            switch (parameter.name)
            {
                case "TrackNumber":
                    m_trackId = (int)parameter.value;
                    break;
                case "StartTime":
                    m_startTime = (float)parameter.value;
                    break;
                case "Duration":
                    m_duration = (float)parameter.value;
                    break;
                case "Repeat":
                    m_repeat = (bool)parameter.value;
                    break;
                case "MinRank":
                    m_minRank = (int)parameter.value;
                    break;
            }
        }

        /// <summary>
        /// The Parameter element of this sequence's XML with the name, or null.
        /// </summary>
        public XElement GetParameterXml(string parameterName)
        {
            return XmlTemplateFactory.GetParameterXml(m_sequenceFactory.GetSequenceXmlByGuid(m_guid), parameterName);
        }

        public virtual InstanceParameter GetInstanceParameter(string parameterName)
        {
            return InstanceParameter.GetParameter(GetParameterXml(parameterName), null);
        }

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Starting makes the sequence active, so a sequence driven without a manager is active
        /// too.
        /// </summary>
        public virtual void OnStart()
        {
            m_levelTimeAtStart = m_gameTime.GetLevelTime();
            m_runningTime = 0;
            m_active = true;
        }

        public virtual void OnEnd()
        {
            m_active = false;
        }

        public virtual void Reset()
        {
            m_runningTime = 0;
        }

        public virtual void Update()
        {
            m_runningTime = m_gameTime.GetLevelTime() - m_levelTimeAtStart;
        }

        public virtual void Draw()
        {
        }
    }
}
