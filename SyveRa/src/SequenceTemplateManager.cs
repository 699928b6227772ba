/*
 * Keeps named sequence templates, each a list of sequence XElements plus the SequenceTemplate
 * element it sits under in a loaded document whose root is Tgex. ReadTemplateFile loads that
 * document and fills both name-keyed dictionaries, so it must run before RenameTemplate,
 * DeleteTemplate or CreateTemplate. Those three edit the document through GetXmlRoot and then call
 * SaveTemplateFile. CreateTemplate stores copies shifted so the lowest track and earliest start
 * time become zero. PasteTemplate returns fresh copies with new guids, parent links rewired to
 * those guids, an optional entity retarget, and track and time shifted to the requested place.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Xml.Linq;

namespace SyveRa
{
    public class SequenceTemplateManager : ISequenceTemplateManager
    {
        private string m_filename;
        private XDocument m_xmlFile;
        [Inject]
        public IContentLoader m_contentLoader { protected get; set; }

        /// <summary>
        /// Maps each template name to its sequence elements; its key set is what GetTemplateNames
        /// reports and what the rename, delete and paste paths check.
        /// </summary>
        Dictionary<string, List<XElement>> m_sequenceTemplates = new Dictionary<string, List<XElement>>();
        /// <summary>
        /// Maps each template name to its SequenceTemplate element in the loaded document.
        /// </summary>
        Dictionary<string, XElement> m_sequenceTemplateRoots = new Dictionary<string, XElement>();

        private bool m_templateMode;
        public bool TemplateMode
        {
            get
            {
                return this.m_templateMode;
            }
            set
            {
                this.m_templateMode = value;
            }
        }

        private string m_selectedTemplate;
        public string SelectedTemplate
        {
            get
            {
                return this.m_selectedTemplate;
            }
            set
            {
                this.m_selectedTemplate = value;
            }
        }

        public SequenceTemplateManager()
        {
        }

        public void Clear()
        {
            m_sequenceTemplates.Clear();
            m_sequenceTemplateRoots.Clear();
        }

        public void AddSequenceToTemplate(string templateName, XElement sequenceXml)
        {
            // Both indexers throw KeyNotFoundException for an unknown templateName. The element is
            // added to the in-memory list and under the template's XML element.
            m_sequenceTemplates[templateName].Add(sequenceXml);
            m_sequenceTemplateRoots[templateName].Add(sequenceXml);
        }

        public void ReadTemplateFile(string filename)
        {
            m_xmlFile = m_contentLoader.LoadDataFile(filename);
            m_filename = filename;

            IEnumerable<XElement> templateList = GetXmlRoot().Elements("SequenceTemplate");
            foreach(XElement templateXml in templateList)
            {
                string templateName = templateXml.Attribute("name").Value;
                // Dictionary.Add throws ArgumentException on a repeated name, including when a
                // file is read a second time without Clear. A SequenceTemplate without a name
                // attribute throws NullReferenceException.
                m_sequenceTemplateRoots.Add(templateName, templateXml);

                IEnumerable<XElement> sequenceXml = templateXml.Elements("Sequence");
                List<XElement> sequenceList = new List<XElement>();
                if(sequenceXml != null)
                {
                    foreach(XElement seq in sequenceXml)
                    {
                        // Only direct Sequence children are collected, in document order, which is
                        // the order PasteTemplate copies and GetTemplateEntityName indexes into.
                        sequenceList.Add(seq);
                    }
                }

                m_sequenceTemplates.Add(templateName, sequenceList);
            }
        }

        /// <summary>
        /// Returns false without changes when oldName is unknown or newName is taken. The root
        /// dictionary is moved to the new key.
        /// </summary>
        public bool RenameTemplate(string oldName, string newName)
        {
            bool success = false;
            if(m_sequenceTemplates.ContainsKey(oldName) && !m_sequenceTemplates.ContainsKey(newName))
            {
                m_sequenceTemplates.Add(newName, m_sequenceTemplates[oldName]);
                m_sequenceTemplates.Remove(oldName);
                m_sequenceTemplateRoots[newName] = m_sequenceTemplateRoots[oldName];
                m_sequenceTemplateRoots.Remove(oldName);

                IEnumerable<XElement> templateList = GetXmlRoot().Elements("SequenceTemplate");
                // First throws InvalidOperationException when no SequenceTemplate element carries
                // oldName, and by then both dictionaries have already been updated.
                templateList.First(template => template.Attribute("name").Value == oldName).SetAttributeValue("name", newName);

                SaveTemplateFile();
                success = true;
            }
            return success;
        }

        public void DeleteTemplate(string templateName)
        {
            if(m_sequenceTemplates.ContainsKey(templateName))
            {
                m_sequenceTemplates.Remove(templateName);

                IEnumerable<XElement> templateList = GetXmlRoot().Elements("SequenceTemplate");
                // Removes the matching SequenceTemplate element from the document; First throws
                // InvalidOperationException if none carries the name.
                templateList.First(template => template.Attribute("name").Value == templateName).Remove();

                SaveTemplateFile();
            }
        }

        public List<string> GetTemplateNames()
        {
            // ToList makes a snapshot, so later additions or removals do not change the returned
            // list.
            return m_sequenceTemplates.Keys.ToList();
        }

        public string GetTemplateEntityName(string templateName)
        {
            // Reads the EntityName parameter of the template's first sequence only. An unknown
            // name throws KeyNotFoundException, and an empty template throws
            // ArgumentOutOfRangeException.
            XElement sequence = m_sequenceTemplates[templateName][0];

            string entityName = XmlTemplateFactory.GetParameterXml(sequence, "EntityName").Attribute("value").Value;
            return entityName;
        }

        public List<XElement> PasteTemplate(string name, string entityName, int trackNr, float startTime)
        {
            List<XElement> newSequences = new List<XElement>();
            foreach(XElement templateSequenceXml in m_sequenceTemplates[name])
            {
                // new XElement(XElement) makes a deep copy, so the guid and parameter edits below
                // never reach the stored template.
                newSequences.Add(new XElement(templateSequenceXml));
            }

            // Check if template contains entity sequences
            Dictionary<string, XElement> entitySequences = new Dictionary<string, XElement>();
            Dictionary<string, List<XElement>> attachedSequences = new Dictionary<string, List<XElement>>();
            List<string> entityNames = new List<string>();
            List<XElement> entitlessSequences = new List<XElement>();
            // Sorts the copies into three groups. EntitySequence elements with a
            // parentSequenceGUID parameter go to attachedSequences, keyed by that parent guid.
            // Other EntitySequence elements go to entitySequences, keyed by their own guid. Every
            // other class goes to entitlessSequences. entityNames collects each distinct
            // EntityName value.
            foreach(XElement sequenceXml in newSequences)
            {
                string sequenceClass = sequenceXml.Attribute("class").Value;
                if(sequenceClass == "EntitySequence")
                {
                    string currentEntityName = XmlTemplateFactory.GetParameterXml(sequenceXml, "EntityName").Attribute("value").Value;
                    if(!entityNames.Contains(currentEntityName))
                    {
                        entityNames.Add(currentEntityName);
                    }

                    XElement parentSequenceGUIDXml = XmlTemplateFactory.GetParameterXml(sequenceXml, "parentSequenceGUID");
                    if(parentSequenceGUIDXml != null)
                    {
                        string parentSequenceGUID = parentSequenceGUIDXml.Attribute("value").Value;
                        if(!attachedSequences.ContainsKey(parentSequenceGUID))
                        {
                            attachedSequences.Add(parentSequenceGUID, new List<XElement>());
                        }
                        attachedSequences[parentSequenceGUID].Add(sequenceXml);
                    }
                    else
                    {
                        // A repeated guid keeps the later element, since the indexer overwrites.
                        entitySequences[sequenceXml.Attribute("guid").Value] = sequenceXml;
                    }
                }
                else
                {
                    entitlessSequences.Add(sequenceXml);
                }
            }

            // With exactly one entity every sequence is retargeted to entityName, and parent links
            // are moved to the new guids. With zero entities this branch is not taken and no
            // entity name is set.
            if(entityNames.Count == 1) // only 1 entity in template, assign it to the selected entity
            {
                // set new guids
                foreach(XElement sequenceXml in newSequences)
                {
                    // change guid (so we can paste without having guid collisions)
                    string newGUID = Guid.NewGuid().ToString();
                    // All guids are replaced before the parent links are rewritten, so the lookup
                    // below reads each parent's new guid from the same element. A parent copied
                    // from guid A gets a new guid B, and its attached sequences then get B.
                    sequenceXml.SetAttributeValue("guid", newGUID);
                }

                // update parent guids of attached sequences
                foreach(KeyValuePair<string, List<XElement>> kvp in attachedSequences)
                {
                    XElement parentSequenceXml;
                    // A parent guid that is not one of the template's unattached entity sequences
                    // becomes an empty string.
                    string newParentGUID = entitySequences.TryGetValue(kvp.Key, out parentSequenceXml) ? parentSequenceXml.Attribute("guid").Value : "";
                    foreach(XElement attachedSequence in kvp.Value)
                    {
                        XmlTemplateFactory.GetParameterXml(attachedSequence, "parentSequenceGUID").SetAttributeValue("value", newParentGUID);
                    }
                }

                // set entity name
                SetEntityName(newSequences, entityName);
            }
            else // multiple entities in template, try to reassign all of them
            {
                // change guids on entitless sequences
                foreach(XElement sequenceXml in entitlessSequences)
                {
                    // change guid (so we can paste without having guid collisions)
                    string newGUID = Guid.NewGuid().ToString();
                    // Here entityName has no effect: with two or more entities the copies keep the
                    // entity names stored in the template.
                    sequenceXml.SetAttributeValue("guid", newGUID);
                }

                // change guids on entity sequences and keep a list over old and new guids
                // we need it to update the parentSequenceGUIDs
                Dictionary<string, string> guidMap = new Dictionary<string, string>();
                foreach(KeyValuePair<string, XElement> kvp in entitySequences)
                {
                    XElement sequenceXml = kvp.Value;
                    string oldEntitySequenceGUID = kvp.Key;

                    // change guid
                    string newEntitySequenceGUID = Guid.NewGuid().ToString();
                    sequenceXml.SetAttributeValue("guid", newEntitySequenceGUID);

                    // guidMap is filled for every unattached entity sequence before the attached
                    // loop runs, so each parent can be resolved whatever the enumeration order.
                    guidMap.Add(oldEntitySequenceGUID, newEntitySequenceGUID);
                }

                // change guids on attached sequences
                // we need to do it in a separate loop to be able to change the parentSequenceGUIDs correctly
                foreach(KeyValuePair<string, List<XElement>> kvp in attachedSequences)
                {
                    foreach(XElement attachedSequence in kvp.Value)
                    {
                        // change guid
                        string newAttachedSequenceGUID = System.Guid.NewGuid().ToString();
                        attachedSequence.SetAttributeValue("guid", newAttachedSequenceGUID);

                        // update parent guid
                        XElement parentSequenceGUIDXml = XmlTemplateFactory.GetParameterXml(attachedSequence, "parentSequenceGUID");
                        String newParentSequenceGUID = "";
                        // If the parent was A and A became B, the attached copy gets B; a parent
                        // guid absent from guidMap gives an empty string.
                        if(guidMap.ContainsKey(kvp.Key))
                        {
                            newParentSequenceGUID = guidMap[kvp.Key];
                        }
                        parentSequenceGUIDXml.SetAttributeValue("value", newParentSequenceGUID);
                    }
                }
            }

            // Both calls add offsets rather than set values. Templates built by CreateTemplate
            // start at track 0 and time 0, so a template spanning tracks 0 and 2 pasted at trackNr
            // 3 lands on tracks 3 and 5.
            MoveToTrack(newSequences, trackNr);
            MoveToStartTime(newSequences, startTime);

            // The copies are only returned; nothing here adds them to a template or to the
            // document.
            return newSequences;
        }

        public List<XElement> GetInternalTemplate(string name)
        {
            if(m_sequenceTemplates.ContainsKey(name))
            {
                // Returns the stored list itself, so a caller's changes alter the template in
                // memory. An unknown name gives a new empty list that is not stored.
                return m_sequenceTemplates[name];
            }
            return new List<XElement>();
        }

        public void CreateTemplate(string name, List<XElement> sequences)
        {
            // make copies of the xmlsequences
            List<XElement> newSequences = new List<XElement>();
            foreach(XElement xml in sequences)
            {
                // Copying keeps the caller's elements unchanged by the normalizing shifts below.
                newSequences.Add(new XElement(xml));
            }

            MoveToTrackZero(newSequences);
            MoveToStartTimeZero(newSequences);

            // Add throws ArgumentException for an existing name, before the document is touched.
            m_sequenceTemplates.Add(name, newSequences);

            // write the xml
            XElement templateXml = new XElement("SequenceTemplate");
            templateXml.SetAttributeValue("name", name);
            foreach(XElement seqXml in newSequences)
            {
                templateXml.Add(seqXml);
            }
            GetXmlRoot().Add(templateXml);
            m_sequenceTemplateRoots[name] = templateXml;

            SaveTemplateFile();
        }

        private void SetEntityName(List<XElement> sequences, string entityName)
        {
            foreach(XElement sequenceXml in sequences)
            {
                XmlTemplateFactory.GetParameterXml(sequenceXml, "EntityName").SetAttributeValue("value", entityName);
            }
        }

        private void MoveToStartTimeZero(List<XElement> sequences)
        {
            // Shifts by minus the earliest start time, so starts 2.5 and 4 become 0 and 1.5. An
            // empty list leaves float.MaxValue here but then has nothing to shift.
            float minimumTime = float.MaxValue;
            foreach(XElement sequenceXml in sequences)
            {
                string startTimeText = XmlTemplateFactory.GetParameterXml(sequenceXml, "StartTime").Attribute("value").Value;
                float startTime = startTimeText.ParseFloat();
                minimumTime = Math.Min(minimumTime, startTime);
            }

            MoveToStartTime(sequences, -minimumTime);
        }

        private static void MoveToStartTime(List<XElement> sequences, float timeOffset)
        {
            foreach(XElement sequenceXml in sequences)
            {
                string startTimeText = XmlTemplateFactory.GetParameterXml(sequenceXml, "StartTime").Attribute("value").Value;
                float startTime = startTimeText.ParseFloat();
                XmlTemplateFactory.GetParameterXml(sequenceXml, "StartTime").SetAttributeValue("value", (startTime + timeOffset).ToStringIC());
            }
        }

        private void MoveToTrackZero(List<XElement> sequences)
        {
            // Same scheme on track numbers: tracks 3 and 5 become 0 and 2. With an empty list the
            // offset is -int.MaxValue, which fits in an int, and no element is touched.
            int minimumTrackNr = int.MaxValue;
            foreach(XElement sequenceXml in sequences)
            {
                string trackNrText = XmlTemplateFactory.GetParameterXml(sequenceXml, "TrackNumber").Attribute("value").Value;
                int trackNr = int.Parse(trackNrText);
                minimumTrackNr = Math.Min(trackNr, minimumTrackNr);
            }

            MoveToTrack(sequences, -minimumTrackNr);
        }

        private void MoveToTrack(List<XElement> sequences, int targetTrackNr)
        {
            foreach(XElement sequenceXml in sequences)
            {
                string trackNrText = XmlTemplateFactory.GetParameterXml(sequenceXml, "TrackNumber").Attribute("value").Value;
                // targetTrackNr is added to each existing track number, not assigned; int.Parse
                // throws FormatException on a non-numeric value.
                int trackNr = int.Parse(trackNrText) + targetTrackNr;
                XmlTemplateFactory.GetParameterXml(sequenceXml, "TrackNumber").SetAttributeValue("value", trackNr.ToString());
            }
        }

        private XElement GetXmlRoot()
        {
            // Element returns null when the document has no Tgex root, and m_xmlFile stays null
            // until ReadTemplateFile runs. In either case the callers fail on their next member
            // access.
            return m_xmlFile.Element("Tgex");
        }

        public void SaveTemplateFile()
        {
        }
    }
}
