/*
 * A property holding a Vector2 that keeps its parsed value as an initial value, so Reset can
 * restore it. It can be copied, read from an XML value attribute and set from a string.
 */
using System;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using System.Globalization;

namespace SyveRa
{
  public class Vector2Property : Property
  {
    protected Vector2 m_value;
    public Vector2 Value
    {
      get { return m_value; }
      set { m_value = value; }
    }


    public override object GetValue()
    {
      return (m_value); 
    }

    public override void SetValue( object v)
    {
      m_value = (Vector2)v; 
    }

    // Used for resetting the values
    protected Vector2 m_initialValue;
    public Vector2 InitialValue
    {
      get { return m_initialValue; }
      set { m_initialValue = value; }
    }
   
    public Vector2Property()
    {
      
    }
    public Vector2Property(Vector2Property p)
      : base(p)
    {
      m_value = p.Value;
      m_initialValue = p.m_initialValue;
    }

    public override IProperty Clone()
    {
      return new Vector2Property(this);
    }

    public Vector2Property(XElement node)
      : base(node)
    {
      m_value = node.Attribute("value").Value.ParseVector2();
      m_initialValue = m_value;
    }

    public override void Parse(XElement node)
    {
      base.Parse(node);
      // Parse sets the initial value too, so a later Reset returns to the parsed value.
      m_value = node.Attribute("value").Value.ParseVector2();
      m_initialValue = m_value;
    }

    public override void Reset()
    {
      m_value = m_initialValue;
    }

    public override bool SetValueByString(string stringValue)
    {
      bool exception = false;
      // Returns the failure flag: true means parsing failed and the value is left unchanged.
      Vector2 value = stringValue.TryParseVector2(out exception);
      if (!exception)
      {
        m_value = value;
      }
      return exception;
    }

    public override string ToString()
    {
      // The invariant culture keeps a dot as the decimal separator, giving "1.5, 2" for (1.5, 2).
      NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
      string result = m_value.X.ToString(nfi) + ", " + m_value.Y.ToString(nfi);
      return result;
    }

  }
}
