/*
 * Holds one timed animation switch, filled by AddParameter from instance parameters;
 * SetAnimationModule casts each of its events to this type and reads AnimationName once Time falls
 * in the current frame's window.
 */
namespace SyveRa
{
    /// <summary>
    /// Names the animation a SetAnimationModule switches to at Time (seconds from the module
    /// start).
    /// </summary>
    public class SetAnimationEvent : IParameterEvent, IParametrizable
    {
        private string m_guid;
        public string Guid
        {
            get { return m_guid; }
            set { m_guid = value; }
        }

        private float m_time;
        public float Time
        {
            get { return m_time; }
            set { m_time = value; }
        }

        private string m_animationName;
        public string AnimationName
        {
            get { return m_animationName; }
            set { m_animationName = value; }
        }

        public void OnEnd()
        {
        }

        /// <summary>
        /// Only Time and AnimationName are read here; other names are ignored, and Guid comes only
        /// through its setter. Time needs a float value and AnimationName a string, or the cast
        /// throws.
        /// </summary>
        public void AddParameter(InstanceParameter parameter)
        {
            switch (parameter.name)
            {
                case "Time":
                    m_time = (float)parameter.value;
                    break;
                case "AnimationName":
                    m_animationName = (string)parameter.value;
                    break;
            }
        }
    }
}
