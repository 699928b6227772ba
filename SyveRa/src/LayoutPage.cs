/*
 * Holds one layout page: a background texture name, position, size, a relative-widgets flag and
 * name-keyed lists of buttons, pictures and text panels. Parse fills it from an XElement and
 * merges child elements into the lists by name, and the Get methods look widgets up by that name.
 * Parse updates existing entries rather than replacing the lists, so calling it again on the same
 * page overlays the new XML onto the earlier result.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Xml.Linq;
using Microsoft.Xna.Framework;

namespace SyveRa {
	public class LayoutPage
    	{
		protected string m_backgroundTexture;
		protected string m_name;
		protected Vector2 m_position;
		protected Vector2 m_size;
		private bool m_relativeWidgets;

		protected List<LayoutButton> m_buttons = new List<LayoutButton>();
		protected List<LayoutPicture> m_pictures = new List<LayoutPicture>();
		protected List<LayoutTextPanel> m_textPanels = new List<LayoutTextPanel> ();
		    
        	public string BackgroundTexture
        	{
            		get { return this.m_backgroundTexture; }
            		set { this.m_backgroundTexture = value; }
       		}

		public List<LayoutButton> Buttons
        	{
            		get { return m_buttons; }
            		set { m_buttons = value; }
        	}

		public List<LayoutPicture> Pictures
        	{
            		get { return m_pictures; }
            		set { m_pictures = value; }
        	}

		public List<LayoutTextPanel> TextPanels
        	{
            		get { return m_textPanels; }
            		set { m_textPanels = value; }
        	}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public Vector2 Position
		{
			get { return m_position; }
			set { m_position = value; }
		}

		public Vector2 Size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		public bool RelativeWidgets
		{
			get { return m_relativeWidgets; }
			set { m_relativeWidgets = value; }
		}

		public LayoutPage(string name) {
			m_name = name;
		}

        	/// <summary>
        	/// Only the background and the button list are reset; pictures, text panels, position,
        	/// size and the flag keep their values.
        	/// </summary>
        	public void Clear()
        	{
            		m_backgroundTexture = null;
           	 	m_buttons.Clear();
        	}

		/// <summary>
		/// Linear search that returns the first widget whose Name equals name (ordinal string
		/// comparison), or null when none matches. GetButton and GetTextPanel work the same way.
		/// </summary>
		public LayoutPicture GetPicture(string name) {
			foreach (LayoutPicture picture in m_pictures) {
				if (picture.Name == name) {
					return picture;
				}
			}
			return null;
		}

		public LayoutButton GetButton(string name) {
			foreach (LayoutButton button in m_buttons) {
				if (button.Name == name) {
					return button;
				}
			}
			return null;
		}

		public LayoutTextPanel GetTextPanel(string name) {
			foreach (LayoutTextPanel textPanel in m_textPanels) {
				if (textPanel.Name == name) {
					return textPanel;
				}
			}
			return null;
		}

		public virtual void Parse(XElement xml)
		{
		    	// An absent background, position or size attribute leaves the current value
		    	// untouched, whereas a missing relativeWidgets resets the flag to false.
		    	XAttribute attribute = xml.Attribute("background");
		    	if (attribute != null)
		    	{
		   		m_backgroundTexture = attribute.Value.ToString();
		    	}

			attribute = xml.Attribute("position");
			if (attribute != null) {
				m_position = attribute.Value.ToString().ParseVector2();
			}

			attribute = xml.Attribute("size");
			if (attribute != null) {
				m_size = attribute.Value.ToString().ParseVector2 ();
			}

			attribute = xml.Attribute("relativeWidgets");
			if (attribute != null) {
				// bool.Parse accepts true or false in any letter case and throws FormatException
				// on anything else.
				m_relativeWidgets = bool.Parse(attribute.Value.ToString());
			} else {
				m_relativeWidgets = false;
			}

		    	xml.Elements("Button").ForEach(
			(buttonXml) => {
				// A Button without a name attribute makes Attribute return null, and this line
				// then throws. Two Button elements with the same name become one widget: the
				// second finds the first through FirstOrDefault and parses into it again.
				string buttonName = buttonXml.Attribute("name").Value.ToString();
				LayoutButton button = null;
				button = m_buttons.FirstOrDefault((LayoutButton b) => b.Name == buttonName);
				if (button == null) {
					button = new LayoutButton();
					button.Name = buttonName;
					m_buttons.Add(button);
				}

				button.Parse(buttonXml);
			});

			xml.Elements("Picture").ForEach(
			(pictureXml) => {
				string pictureName = pictureXml.Attribute("name").Value.ToString();
				LayoutPicture picture = null;
				picture = m_pictures.FirstOrDefault((LayoutPicture b) => b.Name == pictureName);
				if (picture == null) {
					picture = new LayoutPicture();
					picture.Name = pictureName;
					m_pictures.Add(picture);
				}

				picture.Parse(pictureXml);
			});

			xml.Elements("TextPanel").ForEach(
			(textPanelXml) => {
				string textPanelName = textPanelXml.Attribute("name").Value.ToString();
				LayoutTextPanel textPanel = null;
				textPanel = m_textPanels.FirstOrDefault((LayoutTextPanel b) => b.Name == textPanelName);
				if (textPanel == null) {
					textPanel = new LayoutTextPanel();
					textPanel.Name = textPanelName;
					m_textPanels.Add(textPanel);
				}

				textPanel.Parse(textPanelXml);
			}
			);

		}
    	}
}
