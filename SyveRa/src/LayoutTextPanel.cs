/*
 * Layout description of a text panel, which adds text, font, margin, truncation, font size and
 * orientation to a picture's layout. Parse lets the base class read its attributes first. It then
 * reads each optional attribute only when it is present, so missing ones keep their earlier
 * values. TextPanel later reads these fields.
 */
using System;
using System.Xml.Linq;

namespace SyveRa
{
    public class LayoutTextPanel:LayoutPicture
    {
        protected string m_text;
        protected string m_font;
        string m_textOrientation;
        string m_fontSize;
        protected float m_margin;
        bool m_truncate;

        public string Text { get { return m_text; } set { m_text = value; } }

        public string Font { get { return m_font; } set { m_font = value; } }

        public string TextOrientation { get { return m_textOrientation; } set { m_textOrientation = value; } }

        public string FontSize { get { return m_fontSize; } set { m_fontSize = value; } }

        public float Margin { get { return m_margin; } set { m_margin = value; } }
        
        public bool Truncate { get { return m_truncate; } set { m_truncate = value; } }


        public override void Parse(XElement xml)
        {
            base.Parse(xml);

            XAttribute attrib = xml.Attribute("text");
            if (attrib != null)
            {
                m_text = attrib.Value.ToString();
            }

            attrib = xml.Attribute("font");
            if (attrib != null)
            {
                m_font = attrib.Value.ToString();
            }

            attrib = xml.Attribute("margin");
            if (attrib != null)
            {
                m_margin = attrib.Value.ToString().ParseFloat();
            }

            attrib = xml.Attribute("truncate");
            if (attrib != null)
            {
                // bool.Parse accepts "true" or "false" in any case and throws FormatException on
                // any other text.
                m_truncate = bool.Parse(attrib.Value.ToString());
            }

            // An explicit attribute always wins, while the "Normal" default only fills a null or
            // empty value, so a size set earlier survives a re-parse that lacks the attribute.
            // Orientation works the same way below, with "Left" as its default.
            attrib = xml.Attribute("fontSize");
            if (attrib != null)
            {
                m_fontSize = attrib.Value.ToString();
            }
            else if (String.IsNullOrEmpty(m_fontSize))
            {
                m_fontSize = "Normal";
            }

            attrib = xml.Attribute("textOrientation");
            if (attrib != null)
            {
                m_textOrientation = attrib.Value.ToString();
            }
            else if (String.IsNullOrEmpty(m_textOrientation))
            {
                m_textOrientation = "Left";
            }
        }
    }
}
