/*
 * A float-valued property holding a current and an initial value. Loading from XML sets both,
 * Reset copies the initial value back, and Clone copies both through the copy constructor. All
 * text conversion uses the invariant culture, so a value such as 1.5 reads and writes with a dot
 * on every device locale.
 */
using System.Globalization;
using System.Xml.Linq;

namespace SyveRa
{
    public class FloatProperty : Property
    {
        protected float m_value;
        public float Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public override object GetValue()
        {
            return m_value;
        }

        public override void SetValue(object v)
        {
            // Unboxing needs a boxed float; a boxed double or int throws InvalidCastException.
            m_value = (float)v;
        }

        protected float m_initialValue;
        public float InitialValue
        {
            get { return m_initialValue; }
            set { m_initialValue = value; }
        }

        public FloatProperty()
        {
        }

        public FloatProperty(FloatProperty p)
            : base(p)
        {
            m_value = p.Value;
            m_initialValue = p.InitialValue;
        }

        public override IProperty Clone()
        {
            return new FloatProperty(this);
        }

        public FloatProperty(XElement node)
            : base(node)
        {
            var format = CultureInfo.InvariantCulture.NumberFormat;
            m_value = float.Parse(((string)node.Attribute("value").Value), format);
            // Capturing the parsed value here makes Reset return to the XML value rather than to
            // zero.
            m_initialValue = m_value;
        }

        public override void Parse(XElement node)
        {
            base.Parse(node);

            var format = CultureInfo.InvariantCulture.NumberFormat;
            m_value = float.Parse(((string)node.Attribute("value").Value), format);
            m_initialValue = m_value;
        }
        public override bool SetValueByString(string stringValue)
        {
            
                float value = 0f;
                var format = CultureInfo.InvariantCulture.NumberFormat;

                // NumberStyles.Float accepts a sign, a decimal point and an exponent, so "1e3"
                // gives 1000 but "1,000" fails. On failure m_value stays unchanged.
                bool suc = float.TryParse(stringValue, System.Globalization.NumberStyles.Float, format, out value);
                if (suc)
                {
                    m_value = value;
                }
                return !suc;
                
        }
        public override void Reset()
        {
            m_value = m_initialValue;
        }

        public override string ToString()
        {
            return m_value.ToString(CultureInfo.InvariantCulture.NumberFormat);
        }
    }
}
