/*
 * Keeps an in-memory index of module and event templates read from a template XML file, and offers
 * static builders for Sequence, Modifier and Parameter elements. Initialize must run before any
 * lookup: it loads the file through the content loader, keying Module elements by name and Event
 * elements by class. Lookups hand out deep copies, so editing a returned element leaves the
 * template intact. AddModuleTemplate adds a new template to both the document tree and the index.
 * The static helpers share one Parameter layout of type, name and value attributes.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Xml.Linq;
using System.Linq;
using Android.Content;

namespace SyveRa
{
    public class XmlTemplateFactory
    {
        private XDocument m_templateFile = null;

        private string m_fileName = null;

        private XElement m_moduleRoot = null;

        private XElement m_eventRoot = null;

        private Dictionary<string, XElement> m_moduleTemplates = new Dictionary<string, XElement>();

        private Dictionary<string, XElement> m_eventTemplates = new Dictionary<string, XElement>();

        [Inject]
        public IContentLoader m_contentLoader { protected get; set; }

        public void Initialize()
        {
            m_fileName = "../../../template.xml";
            m_templateFile = m_contentLoader.LoadDataFileRaw(m_fileName);

            var tgex = m_templateFile.Element("Tgex");

            m_moduleRoot = tgex.Element("ModuleList");
            if(m_moduleRoot != null)
            {
                m_moduleRoot.Elements("Module").ForEach(moduleXml=>
                {
                    // A repeated module name makes Add throw ArgumentException, as does a repeated
                    // event class below. A Module without a name attribute throws
                    // NullReferenceException.
                    m_moduleTemplates.Add(moduleXml.Attribute("name").Value, moduleXml);
                });
            }

            m_eventRoot = tgex.Element("EventList");
            if (m_eventRoot != null)
            {
                m_eventRoot.Elements("Event").ForEach(eventXml =>
                {
                    m_eventTemplates.Add(eventXml.Attribute("class").Value, eventXml);
                });
            }
        }

        public List<string> GetModuleNameList()
        {
            return m_moduleTemplates.Keys.ToList();
        }

        public XElement GetModuleByName(string name)
        {
            // The XElement copy constructor copies the whole subtree; an unknown name throws
            // KeyNotFoundException.
            return new XElement(m_moduleTemplates[name]);
        }

        public XElement GetEventByClassName(string className)
        {
            return new XElement(m_eventTemplates[className]);
        }

        /// <summary>
        /// Add new module template under a unique name
        /// </summary>
        /// <param name="moduleXml"></param>
        /// <param name="templateName"></param>
        public void AddModuleTemplate(XElement moduleXml, string templateName)
        {
            // The name is made unique against the existing keys and written back into the element.
            // The element must therefore already carry a name attribute, and ModuleList must have
            // existed when Initialize ran.
            templateName = UniqueStringBuilder.GetUniqueKey(m_moduleTemplates.Keys, templateName);
            moduleXml.Attribute("name").Value = templateName;
            m_moduleRoot.Add(moduleXml);
            // The index keeps the passed element itself, not a copy, so later edits by the caller
            // change the stored template.
            m_moduleTemplates.Add(templateName, moduleXml);
        }

        /// <summary>
        /// Create entity sequence XElement
        /// </summary>
        /// <param name="sequenceName"></param>
        /// <param name="entityName"></param>
        /// <param name="trackNumber"></param>
        /// <param name="startTime"></param>
        /// <param name="duration"></param>
        /// <returns></returns>
        public static XElement CreateEntitySequence(string sequenceName, string entityName, int trackNumber, float startTime, float duration)
        {
            XElement sequenceXml = new XElement("Sequence");
            sequenceXml.SetAttributeValue("class", "EntitySequence");
            sequenceXml.SetAttributeValue("name", sequenceName);
            // Every call produces a new GUID, so two sequences built from identical arguments
            // still differ.
            string guid = System.Guid.NewGuid().ToString();
            sequenceXml.SetAttributeValue("guid", guid);

            // Parameters follow the type, name and value layout of CreateParameterXml, and Repeat
            // is always on.
            sequenceXml.Add(CreateParameterXml("int", "TrackNumber", trackNumber.ToString()));
            sequenceXml.Add(CreateParameterXml("string", "EntityName", entityName));
            sequenceXml.Add(CreateParameterXml("float", "StartTime", startTime.ToStringIC()));
            sequenceXml.Add(CreateParameterXml("float", "Duration", duration.ToStringIC()));

            sequenceXml.Add(CreateParameterXml("bool", "Repeat", "True"));

            sequenceXml.Add(CreateParameterXml("int", "MinRank", "-1")); //all
            return sequenceXml;
        }

        public static XElement CreateTemplateSequence(string sequenceName, string templateName, int trackNumber, float startTime, float duration)
        {
            XElement sequenceXml = new XElement("Sequence");
            sequenceXml.SetAttributeValue("class", "TemplateSequence");
            sequenceXml.SetAttributeValue("name", sequenceName);
            string guid = System.Guid.NewGuid().ToString();
            sequenceXml.SetAttributeValue("guid", guid);

            sequenceXml.Add(CreateParameterXml("string", "TemplateName", templateName));
            // Unlike an entity sequence, a template sequence carries a zero offset and no
            // mirroring in place of an entity name.
            sequenceXml.Add(CreateParameterXml("Vector2", "Offset", "0,0"));
            sequenceXml.Add(CreateParameterXml("bool", "Mirror", "False"));
            sequenceXml.Add(CreateParameterXml("int", "TrackNumber", trackNumber.ToString()));
            sequenceXml.Add(CreateParameterXml("float", "StartTime", startTime.ToStringIC()));
            sequenceXml.Add(CreateParameterXml("float", "Duration", duration.ToStringIC()));

            sequenceXml.Add(CreateParameterXml("bool", "Repeat", "True"));

            sequenceXml.Add(CreateParameterXml("int", "MinRank", "-1")); //all
            return sequenceXml;
        }

        public static void AddEmptyChildEntityParameter(XElement sequenceXml)
        {
            // Appends three Property-typed parameters marking the sequence as an attached,
            // non-independent child with an empty parent GUID.
            sequenceXml.Add(CreateParameterXml("Property", "parentSequenceGUID", ""));
            sequenceXml.Add(CreateParameterXml("Property", "independent", "False"));
            sequenceXml.Add(CreateParameterXml("Property", "attached", "True"));
        }

        public static XElement CreateModifier(string className, string name)
        {
            XElement modifierXml = new XElement("Modifier");
            modifierXml.SetAttributeValue("class", className);
            modifierXml.SetAttributeValue("name", name);
            modifierXml.SetAttributeValue("guid", System.Guid.NewGuid().ToString());

            // Every modifier starts with Repeat off. Only Vector2Path and FloatPath get extra
            // defaults, one zero position key each, and any other class gets Repeat alone.
            modifierXml.Add(CreateParameterXml("bool", "Repeat", "False"));
            if (className == "Vector2Path")
            {
                modifierXml.Add(CreateParameterXml("bool", "Linear", "True"));
                modifierXml.Add(CreateParameterXml("bool", "Mirror", "False"));
                modifierXml.Add(CreateParameterXml("Vector2", "Offset", "0, 0"));
                modifierXml.Add(CreateParameterXml("Vector3", "PositionKey", "0, 0, 0"));
            }
            else if (className == "FloatPath")
            {
                modifierXml.Add(CreateParameterXml("bool", "Linear", "True"));
                modifierXml.Add(CreateParameterXml("Vector2", "PositionKey", "0, 0"));
            }
            return modifierXml;
        }

        public static XElement CreateParameterXml(string type, string name, string value)
        {
            XElement parameterXml = new XElement("Parameter");
            parameterXml.SetAttributeValue("type", type);
            parameterXml.SetAttributeValue("name", name);
            // XElement.SetAttributeValue skips or removes an attribute whose value is null, so a
            // null value yields a Parameter without a value attribute.
            parameterXml.SetAttributeValue("value", value);
            return parameterXml;
        }

        public static XElement GetParameterXml(XElement parentXml, string parameterName)
        {
            return parentXml.Elements("Parameter").FirstOrDefault(delegate(XElement para)
            {
                // Returns the first match in document order, or null when there is none. A
                // Parameter without a name attribute throws NullReferenceException.
                return para.Attribute("name").Value == parameterName;
            });
        }

        public static void SetParameterXmlValue(XElement parentXml, string parameterName, string value)
        {
            XElement parameterXml = GetParameterXml(parentXml, parameterName);
            // Requires the parameter to exist: with no match, GetParameterXml returns null and
            // this line throws NullReferenceException.
            parameterXml.SetAttributeValue("value", value);
        }

        public static void SetOrCreateParameterXmlValue(XElement parentXml, string type, string parameterName, string value)
        {
            XElement parameterXml = GetParameterXml(parentXml, parameterName);
            if (parameterXml == null)
            {
                parameterXml = CreateParameterXml(type, parameterName, value);
                parentXml.Add(parameterXml);
            }
            else
            {
                // An existing parameter keeps its type attribute; the type argument is used only
                // when a new parameter is created.
                parameterXml.SetAttributeValue("value", value);
            }
        }

    }
}
