/*
 * Reads layout elements from XML attributes. LayoutPicture takes name, texture, position, size and
 * an enable flag, and LayoutButton adds font, label, font size and text orientation on top of
 * these. A missing attribute leaves the field's current value, apart from the defaults set in each
 * Parse.
 */
using System;
using System.Xml.Linq;

using Microsoft.Xna.Framework;

namespace SyveRa
{
	public class LayoutPicture
	{
		protected string m_name;

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		protected string m_texture;

		public string Texture
		{
			get { return m_texture; }
			set { m_texture = value; }
		}

		protected Vector2 m_position;

		public Vector2 Position
		{
			get { return m_position; }
			set { m_position = value; }
		}

		protected Vector2 m_size;

		public Vector2 Size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		private bool m_enable;

		public bool Enable
		{
			get { return m_enable; }
			set { m_enable = value; }
		}
			
		/// <summary>
		/// Vector attributes go through ParseVector2. A missing "enable" attribute sets Enable to
		/// true rather than keeping the old value.
		/// </summary>
		public virtual void Parse(XElement xml)
		{
			XAttribute xat;
			xat = xml.Attribute("name");
			if (xat != null)
				m_name = xat.Value.ToString();
			xat = xml.Attribute("texture");
			if (xat != null)
				m_texture = xat.Value.ToString();
			xat = xml.Attribute("position");
			if (xat != null)
				m_position = xat.Value.ToString().ParseVector2();
			xat = xml.Attribute("size");
			if (xat != null)
				m_size = xat.Value.ToString().ParseVector2();
			xat = xml.Attribute("enable");
			// bool.Parse accepts only "true" or "false" in any letter case and throws
			// FormatException otherwise.
			if (xat != null)
				m_enable = bool.Parse(xat.Value.ToString());
			else
				m_enable = true;
		}
	}

	public class LayoutButton : LayoutPicture
	{
		protected string m_label;

		public string Label
		{
			get { return m_label; }
			set { m_label = value; }
		}

		protected string m_font;

		public string Font
		{
			get { return m_font; }
			set { m_font = value; }
		}

		private string m_textOrientation;

		public string TextOrientation
		{
			get { return m_textOrientation; }
			set { m_textOrientation = value; }
		}

		private string m_fontSize;

		public string FontSize
		{
			get { return m_fontSize; }
			set { m_fontSize = value; }
		}

		/// <summary>
		/// The base attributes are read first. Font size and orientation fall back to "M" and
		/// "Left" only when the attribute is absent and no value was set before, so a second Parse
		/// keeps earlier values.
		/// </summary>
		public override void Parse(XElement xml)
		{
			base.Parse(xml);

			XAttribute xat;
			xat = xml.Attribute("font");
			if (xat != null)
				m_font = xat.Value.ToString();
			xat = xml.Attribute("label");
			if (xat != null)
				m_label = xat.Value.ToString();
			xat = xml.Attribute("fontSize");
			if (xat != null)
				m_fontSize = xat.Value.ToString();
			else if (string.IsNullOrEmpty(m_fontSize))
				m_fontSize = "M";
			xat = xml.Attribute("textOrientation");
			if (xat != null)
				m_textOrientation = xat.Value.ToString();
			else if (string.IsNullOrEmpty(m_textOrientation))
				m_textOrientation = "Left";
		}
	}
}
