/*
 * Holds a Vector3 value together with an initial value that Reset restores. Parsing from XML sets
 * both, while Value, SetValue and SetValueByString change only the current value.
 */
using System;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace SyveRa
{
	public class Vector3Property : Property
	{
		protected Vector3 m_value = new Vector3();
		protected Vector3 m_initialValue;
	
		public Vector3 Value
		{
			set { m_value = value; }
			get { return m_value; }
		}

		public override object GetValue()
		{
			return m_value;
		}

		public override void SetValue(object v)
		{
			m_value = (Vector3)v;
		}

		public Vector3 InitialValue
		{
			get { return m_initialValue; }
			set { m_initialValue = value; } 
		}
		
		public Vector3Property()
		{}

		public Vector3Property(Vector3Property p) : base(p)
		{
			m_value = p.Value;
			m_initialValue = p.m_initialValue;
		}

		public override IProperty Clone()
		{
			return new Vector3Property(this);
		}
		public Vector3Property(System.Xml.Linq.XElement node) : base(node)
		{ 
			// Throws if the node has no "value" attribute, since Attribute then returns null.
			m_value = Extensions.ParseVector3(node.Attribute("value").Value);
			m_initialValue = m_value;
		}

		public override void Parse(System.Xml.Linq.XElement node)
		{
			base.Parse(node);
			m_value = Extensions.ParseVector3(node.Attribute("value").Value);
			m_initialValue = m_value;
		}

		public override void Reset()
		{
			m_value = m_initialValue;
		}

		/// <summary>
		/// Returns true on failure, leaving the current value unchanged, and false on success.
		/// </summary>
		public override bool SetValueByString(string stringValue)
		{
			bool bError = false;
			Vector3 value = stringValue.TryParseVector3(out bError);

			if (!bError)
				m_value = value;

			return bError;
		}
		public override string ToString()
		{
			// The invariant culture keeps the decimal separator a period, giving "1.5, 2, 3" for
			// (1.5, 2, 3).
			NumberFormatInfo formatInfo = CultureInfo.InvariantCulture.NumberFormat;

			string str = m_value.X.ToString(formatInfo) + ", "
					+ m_value.Y.ToString(formatInfo) + ", "
					+ m_value.Z.ToString(formatInfo);

			return str;
		}
	}
}
