/*
 * Ties a named setting to the XML element it was read from. The constructor or Parse reads the
 * name and flags and keeps the element. UpdateFromXml and Reset later re-read its value text,
 * while Write serializes back into it. Concrete types provide storage (GetValue/SetValue), parsing
 * (SetValueByString) and formatting (ToString). QuaternionProperty stores a Quaternion and keeps
 * the parsed value for Reset.
 */
using System;
using System.Xml.Linq;
using System.Globalization;

using Microsoft.Xna.Framework;

namespace SyveRa
{	
	/// <summary>
	/// Setting backed by an XML element whose "value" attribute holds the stored text; Write
	/// updates that attribute. "const" and "active" are optional attributes.
	/// </summary>
	public abstract class Property : IProperty, IWritableValue
	{
		/// <summary>
		/// Null for properties built by the default or copy constructors, so UpdateFromXml, Write
		/// and a non-const Reset need a property loaded from XML.
		/// </summary>
		private XElement m_dbData;
		
		protected String m_name;
		protected bool m_isConst;
		protected bool m_active;
		
		public abstract IProperty Clone();
		public abstract object GetValue();
		public abstract void SetValue(object v);
		
		public String Name 
		{ 
			get { return m_name; } 
			set { m_name = value; }
		}
		
		public bool IsConst
		{
			get { return m_isConst; } 
			set { m_isConst = value; }
		}
		
		public bool Active
		{
			get { return m_active; } 
			set { m_active = value; }
		}
		
		public Property() 
		{
			m_name = "";
		}
		
		public Property(IProperty p)
		{
			m_name = p.Name;
			m_isConst = p.IsConst;
			m_active = p.Active;
		}
		
		public Property(XElement node)
		{
			m_dbData = node;
			m_name = node.Attribute("name").Value;
			
			ParseConstAttribute(node);
		}
		
		private void ParseConstAttribute(XElement node)
		{
			var constAttribute = node.Attribute("const");
								
			if (constAttribute != null)
			{
				// bool.Parse accepts "true" or "false" in any letter case and throws on other
				// text.
				m_isConst = bool.Parse(constAttribute.Value);
			}
			else
			{
				// A missing const attribute means constant, so the base Reset leaves such
				// properties unchanged.
				m_isConst = true;
			}
			
			// "active" is optional too; without it the property stays inactive.
			var activeAttribute = node.Attribute("active");
			if (activeAttribute != null)
			{
				m_active = bool.Parse(activeAttribute.Value);
			}
		}

		public virtual void Parse(XElement node)
		{
			m_dbData = node;
			m_name = node.Attribute("name").Value;
			
			ParseConstAttribute(node);
		}
		
		public void UpdateFromXml()
		{
			SetValueByString(m_dbData.Attribute("value").Value);
		}
		
		/// <summary>
		/// Restores from the element's current value text, which is whatever Write last stored
		/// rather than necessarily the value first loaded.
		/// </summary>
		public virtual void Reset()
		{	
			if (!m_isConst) 
			{
				SetValueByString(m_dbData.Attribute("value").Value);			
			}
		}
		
		/// <summary>
		/// The base class parses nothing and returns false; subclasses override this with a real
		/// conversion.
		/// </summary>
		public virtual bool SetValueByString(String stringValue)
		{
			return false;
		}
		
		/// <summary>
		/// Sets the value first so that ToString formats the new value.
		/// </summary>
		public void Write(object value)
		{
			SetValue(value);			
			m_dbData.Attribute("value").Value = ToString();
		}
		
		public Type GetValueType()
		{
			return GetValue().GetType();
		}
	}
	
	public class QuaternionProperty : Property
	{
		protected Quaternion m_initialValue;
		
		protected Quaternion m_value = new Quaternion();
		public Quaternion Value { get { return m_value; } set { m_value = value; } }
		
		public override object GetValue() { return m_value; }
		public override void SetValue(object v) { m_value = (Quaternion) v; }
		
		public Quaternion InitialValue { get { return m_initialValue; } set { m_initialValue = value; } }
		
		public QuaternionProperty() 
		{
		}
		
		public QuaternionProperty(QuaternionProperty p) : base(p)
		{
			m_value = p.Value;
			m_initialValue = p.InitialValue;
		}

		public override IProperty Clone()
		{
			return new QuaternionProperty(this);
		}
		
		public QuaternionProperty(XElement node) : base(node)
		{
			Parse(node);
			m_initialValue = m_value;
		}
		
		public override void Parse(XElement node)
		{ 
			base.Parse(node);
			
			// Three numbers are read as Euler angles in radians (X pitch, Y yaw, Z roll), so "0,
			// 1.57, 0" yaws about 90 degrees; four numbers are read as quaternion components.
			if (node.Attribute("value").Value.Split(',').Length == 3)
			{
				Vector3 v = Extensions.ParseVector3(node.Attribute("value").Value);
				m_value = Quaternion.CreateFromYawPitchRoll(v.Y, v.X, v.Z);
			}
			else
			{
				m_value = Extensions.ParseQuaternion(node.Attribute("value").Value);
			}
			
			m_initialValue = m_value;
		}
		
		/// <summary>
		/// Unlike the base, ignores IsConst and the XML, restoring the value captured when it was
		/// parsed.
		/// </summary>
		public override void Reset()
		{
			m_value = m_initialValue;
		}		
		
		/// <summary>
		/// Always writes four invariant-culture components, so written text is re-read as a
		/// quaternion and not as Euler angles.
		/// </summary>
		public override String ToString()
		{
			NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
			String s = m_value.X.ToString(nfi) + ", " + 
					   m_value.Y.ToString(nfi) + ", " +
					   m_value.Z.ToString(nfi) + ", " + 
					   m_value.W.ToString(nfi);
			
			return s;
		}
		
		public override bool SetValueByString(string stringValue)
		{
			bool bError;
			Vector4 value = Extensions.TryParseVector4(stringValue, out bError);
			if (!bError)
			{
				m_value = new Quaternion(value.X, value.Y, value.Z, value.W);
			}
			return bError;
		}
	}
}
