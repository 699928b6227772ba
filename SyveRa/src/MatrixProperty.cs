/*
 * A matrix-valued property with a current and an initial value; Reset restores the initial one and
 * Clone copies both. Its constructors start from the identity, a given matrix, another property or
 * an XML node.
 */
using Microsoft.Xna.Framework;
using System.Xml.Linq;

namespace SyveRa
{
    public class MatrixProperty : Property
    {
        protected Matrix m_value = new Matrix();
        public Matrix Value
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
            // Unboxing needs a boxed Matrix; any other boxed type throws InvalidCastException.
            m_value = (Matrix)v;
        }

        protected Matrix m_initialValue;
        public Matrix InitialValue
        {
            get { return m_initialValue; }
            set { m_initialValue = value; }
        }

        public MatrixProperty()
        {
            m_value = Matrix.Identity;
            m_initialValue = Matrix.Identity;
        }
        public MatrixProperty(Matrix m)
        {
            m_value = m;
            m_initialValue = m;
        }

        public MatrixProperty(MatrixProperty p)
            : base(p)
        {
            m_value = p.Value;
            m_initialValue = p.m_initialValue;
        }

        public override IProperty Clone()
        {
            return new MatrixProperty(this);
        }

        public MatrixProperty(XElement node)
            : base(node)
        {
            // The initial value is whatever m_value holds after the base constructor has processed
            // the node, so Reset returns to that.
            m_initialValue = m_value;
        }

        public override void Parse(XElement node)
        {
            base.Parse(node);

            m_initialValue = m_value;
        }

        public override void Reset()
        {
            m_value = m_initialValue;
        }
    }
}
