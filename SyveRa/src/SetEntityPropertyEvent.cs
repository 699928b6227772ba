/*
 * A parameter-driven event that records a time, a property name and a property value as text. Its
 * fields are filled one at a time through AddParameter, and OnEnd does nothing.
 */
using System;

namespace SyveRa
{
    public class SetEntityPropertyEvent : IParameterEvent, IParametrizable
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
        private string m_propertyValue;
        public string PropertyValue
        {
            get { return m_propertyValue; }
            set { m_propertyValue = value; }
        }

        private string m_propertyName;
        public string PropertyName
        {
            get { return m_propertyName; }
            set { m_propertyName = value; }
        }

        public void OnEnd()
        {
        }

        public void AddParameter(InstanceParameter parameter)
        {
            // Parameters are matched by exact, case-sensitive name, and unknown names are ignored.
            // The casts need a boxed float for Time and strings for the other two; otherwise
            // InvalidCastException is thrown.
            switch (parameter.name)
            {
                case "Time":
                    m_time = (float)parameter.value;
                    break;
                case "PropertyName":
                    m_propertyName = (string)parameter.value;
                    break;
                case "PropertyValue":
                    m_propertyValue = (string)parameter.value;
                    break;
                default:
                    return;
            }
        }
    }
}
