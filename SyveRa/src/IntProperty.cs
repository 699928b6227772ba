/*
 * Integer property that reads its value from the XML "value" attribute with int.Parse and
 * remembers it as the initial value that Reset restores.
 */
using System;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    public class IntProperty : Property
    {
        protected int m_value;
        protected int m_initialValue;

        public int Value { get { return m_value; } set { m_value = value; } }

        public override object GetValue()
        {
            return m_value;
        }

        public override void SetValue(object v)
        {
            // The object must be a boxed int; a boxed long or other numeric type throws
            // InvalidCastException on unboxing.
            m_value = (int)v;
        }
        public int InitialValue { get { return m_initialValue; } set { m_initialValue = value; } }

        public IntProperty() { }

        /// <summary>
        /// The copy's initial value is the source's current value, not its initial value, so Reset
        /// on the copy returns to the value at copy time.
        /// </summary>
        public IntProperty(IntProperty p) : base(p)
        {
            m_value = p.Value;
            m_initialValue = m_value;
        }

        public override IProperty Clone()
        {
            return new IntProperty(this);            
        }

        public IntProperty(XElement node):base(node)
        {
            // A missing attribute makes Attribute return null and .Value throw; non-numeric text
            // makes int.Parse throw FormatException.
            m_value = int.Parse(node.Attribute("value").Value);
            m_initialValue = m_value;
        }

        public override void Parse(XElement node)
        {
            base.Parse(node);
            m_value = int.Parse(node.Attribute("value").Value);
            m_initialValue = m_value;
        }

        public override bool SetValueByString(string stringValue)
        {
            int parseResult = 0;
            // On a failed parse the current value is left unchanged.
            bool success = int.TryParse(stringValue, out parseResult);
            if (success)
            {
                m_value = parseResult;
            }
            return !success;
        }

        public override string ToString()
        {
            return "" + m_value;
        }

        public override void Reset()
        {
            m_value = m_initialValue;
        }
    }
}
