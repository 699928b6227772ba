/*
 * Holds sequence descriptions as XML keyed by guid and turns them into sequence objects on
 * request. CreateSequence resolves the class attribute to a named kernel binding and sets the guid
 * and name. It then fills the new sequence from the XML and initializes it. Entity sequences read
 * Parameter children plus a ModifierList and a ModuleList, while other sequences treat every child
 * element as a parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using System.Xml.Linq;

namespace SyveRa
{
    public class SequenceFactory : ISequenceFactory
    {
        [Inject]
        public NinjectKernelWrapper m_kernelWrapper { protected get; set; }

        [Inject]
        public ModifierFromXml m_modifierFromXml { protected get; set; }

        [Inject]
        public ModuleFromXml m_moduleFromXml { protected get; set; }

        private Dictionary<string, XElement> m_sequencesXml = new Dictionary<string, XElement>();

        public Dictionary<string, XElement> GetModuleList()
        {
            // Returns the live dictionary, so changes made by the caller act on the factory's own
            // store.
            return m_sequencesXml;
        }

        public void Clear()
        {
            m_sequencesXml.Clear();
        }

        public void AddSequence(XElement sequence)
        {
            XAttribute guidAttribute = sequence.Attribute("guid");
            if (guidAttribute == null)
            {
                // A missing guid is generated and written into the given element itself, so the
                // caller's XML gains the attribute; a guid that is already stored makes
                // Dictionary.Add throw ArgumentException.
                sequence.SetAttributeValue("guid", Guid.NewGuid().ToString());
            }
            string guid = sequence.Attribute("guid").Value;
            m_sequencesXml.Add(guid, sequence);
        }

        public void DeleteSequenceByGuid(string guid)
        {
            m_sequencesXml.Remove(guid);
        }

        public XElement GetSequenceXmlByGuid(string guid)
        {
            // An unknown guid throws KeyNotFoundException, as does CreateSequence(string).
            return m_sequencesXml[guid];
        }

        public List<XElement> GetSequencesXml()
        {
            return m_sequencesXml.Values.ToList();
        }

        public List<string> GetSequencesGuid()
        {
            return m_sequencesXml.Keys.ToList();
        }

        public ISequence CreateSequence(string guid)
        {
            XElement sequenceXml = m_sequencesXml[guid];
            return CreateSequence(sequenceXml);
        }

        public ISequence CreateSequence(XElement sequenceXml)
        {
            // Class and guid are both read through Value, so the element needs both; only name is
            // optional and falls back to NoName.
            string className = sequenceXml.Attribute("class").Value;
            ISequence sequence = m_kernelWrapper.GetKernel().GetNamed<ISequence>(className);
            sequence.Guid = sequenceXml.Attribute("guid").Value;
            XAttribute name = sequenceXml.Attribute("name");
            if (name != null)
            {
                sequence.Name = name.Value;
            }
            else
            {
                sequence.Name = "NoName";
            }

            // The test uses the EntitySequence class while parsing uses the IEntitySequence
            // interface, so other implementations of that interface take the plain path.
            if (sequence is EntitySequence)
            {
                ParseEntitySequence(sequenceXml, (IEntitySequence)sequence);
            }
            else
            {
                ParseSequence(sequenceXml, sequence);
            }
            return sequence;
        }

        private ISequence ParseSequence(XElement sequenceXml, ISequence sequence)
        {
            // Every child becomes a parameter whatever its tag; Initialize runs only after all of
            // them are added.
            foreach (XElement parameterXml in sequenceXml.Elements())
            {
                sequence.AddParameter(InstanceParameter.GetParameter(parameterXml, null));
            }
            sequence.Initialize();
            return sequence;
        }

        private IEntitySequence ParseEntitySequence(XElement sequenceXml, IEntitySequence sequence)
        {
            foreach (XElement parameterXml in sequenceXml.Elements("Parameter"))
            {
                sequence.AddParameter(InstanceParameter.GetParameter(parameterXml, null));
            }
            // Modifiers and modules are built against the sequence's own entity; a module that is
            // not an ISequenceModule reaches AddModule as null because of the as cast.
            m_modifierFromXml.CreateList(sequenceXml.Element("ModifierList"), sequence.GetEntity()).ForEach(modifier => sequence.AddModifier(modifier));
            m_moduleFromXml.CreateList(sequenceXml.Element("ModuleList"), sequence.GetEntity()).ForEach(module => sequence.AddModule(module as ISequenceModule));
            sequence.Initialize();
            return sequence;
        }
    }
}
