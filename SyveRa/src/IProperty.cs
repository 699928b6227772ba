using System;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// Named value read from XML, readable and writable as an object through IWritableValue.
    /// Reset returns it to the value captured at parse time.
    /// </summary>
    public interface IProperty : IWritableValue
    {
        new string Name { get; set; }
        bool Active { get; set; }

        /// <summary>
        /// Indicates that instance is not allowed to be modified.
        /// </summary>
        bool IsConst { get; set; }

        /// <summary>
        /// Makes a deep copy of this instance.
        /// </summary>
        IProperty Clone();

        /// <summary>
        /// Parses the properties xml data structure.
        /// </summary>
        /// <param name="node"></param>
        void Parse(XElement node);

        /// <summary>
        /// Sets variadic properties to 0 (zero). Properties are allowed to have an expression-value, so this value indicates the value from minValue to maxValue.
        /// </summary>
        void Reset();

        /// <summary>
        /// Sets the value of this property by its string representation.
        /// </summary>
        /// <param name="stringValue"></param>
        bool SetValueByString(string stringValue);

        /// <summary>
        /// Sets the value from an object; the runtime type must match GetValueType.
        /// </summary>
        void SetValue(object v);
    }

    public class StringProperty : Property
    {
        protected string m_value;
        protected string m_initialValue;

        public string Value { get { return m_value; } set { m_value = value; } }

        public override object GetValue()
        {
            return m_value;
        }

        public override void SetValue(object v)
        {
            m_value = (string)v;
        }

        public string InitialValue { get { return m_initialValue; } set { m_initialValue = value; } }

        public StringProperty() { }

        public StringProperty(StringProperty p): base(p)
        {
            m_value = p.Value;
            m_initialValue = p.InitialValue;
        }

        /// <summary>
        /// The base constructor reads the name and const attributes; these lines read the value.
        /// </summary>
        public StringProperty(XElement node):base(node)
        {
            m_value = node.Attribute("value").Value;
            m_initialValue = m_value;
        }

        public override void Parse(XElement node)
        {
            base.Parse(node);
            m_value = node.Attribute("value").Value;

            m_initialValue = m_value;
        }

        public override bool SetValueByString(string stringValue)
        {
            m_value = stringValue;
            return true;
        }

        public override IProperty Clone()
        {
            return new StringProperty(this);          
        }

        public override void Reset()
        {
            m_value = m_initialValue;
        }

        public override string ToString()
        {
            return m_value;
        }
    }
}
