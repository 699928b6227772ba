/*
 * Loads localized texts and resource names from an XML asset once, in the constructor, into two
 * name-keyed tables for the current UI language. Lookups are answered from these tables and fall
 * back to the requested name itself. The language tag is the two-letter code of the current UI
 * culture. Tag can be changed later, but the tables stay as built.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Android.Content;
using System.Globalization;
using Microsoft.Xna.Framework;
using System.Linq;

namespace SyveRa
{
    public class Localizer : ILocalizer
    {
        private Dictionary<string, string> m_resources = new Dictionary<string, string>();

        private Dictionary<string, string> m_strings = new Dictionary<string, string>();

        protected string m_tag;
        public string Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }

        public Localizer(string filename)
        {
            m_tag = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

            XDocument xmlDoc = null;

            try
            {
                var localizerFileStream = new StreamReader(Game.Activity.Assets.Open(filename));

                xmlDoc = XDocument.Load(localizerFileStream);
            }
            catch
            {
                // Any failure opening or parsing the asset, not only a missing file, surfaces as
                // this exception with a setup hint.
                throw new FileNotFoundException("Localizer: File not found. Did you create a proper localization file and set the path in NinjectCompositionRootModule?");
            }

            var root = xmlDoc.Element("TgexLocalization");
            root.Descendants("Text").ForEach(text =>
            {
                var items = text.Elements("Item");
                if(items != null)
                {
                    string found = null;
                    // A default item is taken first and then replaced by an item matching the
                    // language tag. Example: with tag de and items default Start and de Los, the
                    // text is Los; with tag fr it is Start. A text name listed twice makes Add
                    // throw.
                    var deItem = items.FirstOrDefault(item => item.Attribute("language").Value.ToString() == "default");
                    if(deItem != null)
                    {
                        found = deItem.Attribute("value").Value.ToString(); 
                    }

                    var item = items.FirstOrDefault(i => i.Attribute("language").Value.ToString() == m_tag); 
                    if(item != null)
                    {
                        found = item.Attribute("value").Value.ToString();
                    }

                    if( found != null ) m_strings.Add(text.Attribute("name").Value.ToString(), found);
                }
            });

            root.Descendants("Resource").ForEach(texture =>
            {
                var items = texture.Elements("Item");
                if(items != null)
                {
                    // Resources have no default fallback: without an item for the current tag the
                    // name is left out, and GetResource returns the name unchanged.
                    var item = items.FirstOrDefault(i => i.Attribute("language").Value.ToString() == m_tag);
                    if(item != null)
                    {
                        m_resources.Add(texture.Attribute("name").Value.ToString(), item.Attribute("value").Value.ToString());
                    }
                }
            });
        }
        
        public string GetResource(string name)
        {
            if (m_resources.ContainsKey(name))
            {
                return m_resources[name];
            }

            //default return name
            return name;
        }

        public string GetText(string name)
        {
            if (name != null && m_strings.ContainsKey(name))
            {
                return m_strings[name];
            }

            //default return name
            return name;
        }
    }

}
