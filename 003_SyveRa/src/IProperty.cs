using System;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// Named value read from XML. Reset returns it to the value captured at parse time.
    /// </summary>
    public interface IProperty
    {
        string Name { get; set; }
        bool Active { get; set; }
        void Parse(XElement node);
        bool SetValueByString(string stringValue);
        IProperty Clone();
        void Reset();
    }

    public abstract class Property : IProperty
    {
        protected string m_name;
        protected bool m_active;

        public Property() { }

        public Property(IProperty p)
        {
            m_name = p.Name;
            m_active = p.Active;

        }

        public abstract object GetValue();
        public abstract void SetValue(object property);
        public string Name { get { return m_name; } set { } }
        public bool Active { get { return m_active; } set { m_active = value; } }

        public Property(XElement node)
        {
            Parse(node);
        }
        public virtual void Parse(XElement node)
        {
            // The name and active attributes are required. A missing one throws on the null Value
            // access, and active must parse as a boolean.
            m_name = node.Attribute("name").Value;
            m_active = bool.Parse(node.Attribute("active").Value);
        }

        public virtual bool SetValueByString(string stringValue)
        {
            return false;
        }

        public virtual void Reset()
        {
        }

        /// <summary>
        /// The base version hands back the same instance. Subclasses override it to get an
        /// independent copy.
        /// </summary>
        public virtual IProperty Clone()
        {
            return this;
        }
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
        /// The base constructor calls the virtual Parse, so Parse already sets the value. These
        /// lines set it again.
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

        /// <summary>
        /// The initial value is also replaced, so a later Reset keeps the string set here.
        /// </summary>
        public override bool SetValueByString(string stringValue)
        {
            m_value = stringValue;
            m_initialValue = m_value;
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
