/*
 * Loads a main XML game data document and the documents it lists in IncludeFile elements, then
 * passes their contents to the entity repository, sequence factory, system info and global
 * properties. OpenGameData must run first, because it fills m_xmlFile and m_includeXmlFiles, which
 * GetXmlRoot, AddSequence and every Load method read; Unload empties both. Each Load method
 * handles the main document first and then each included document, and every document needs a Tgex
 * root element.
 */
using System;
using System.Collections.Generic;
using Ninject;
using System.Xml;
using System.Xml.Linq;
using System.Linq;

namespace SyveRa
{
    public class GameDataLoader : IGameDataLoader
    {
        [Inject]
        public IContentLoader m_contentLoader { protected get; set; }

        [Inject]
        public IGlobalProperties m_globalProperties { protected get; set; }

        [Inject]
        public PropertyFromXml m_propertyFromXml { protected get; set; }

        [Inject]
        public IEntityRepository m_entityRepository { protected get; set; }

        [Inject]
        public ISequenceFactory m_sequenceFactory { protected get; set; }

        [Inject]
        public ISequenceManager m_sequenceManager { protected get; set; }

        [Inject]
        public ISystemInfo m_systemInfo { protected get; set; }

        [Inject]
        public ILogger m_logger { private get; set; }

        /// <summary>
        /// Holds one included document: its parsed XML, an optional list of Entity names to keep
        /// when entities are loaded, and whether it was read from an encrypted file.
        /// </summary>
        private struct IncludeFileStruct
        {
            public System.Xml.Linq.XDocument xmlFile;
            public List<string> includeOnlyList;
            public bool encryped;
        }

        private XDocument m_xmlFile;
        private string m_filename;
        /// <summary>
        /// Keyed by the IncludeFile name attribute, so two IncludeFile elements with the same name
        /// make Dictionary.Add throw in OpenGameData.
        /// </summary>
        private Dictionary<string, IncludeFileStruct> m_includeXmlFiles = new Dictionary<string, IncludeFileStruct>();
       
        public void Unload()
        {
            m_includeXmlFiles.Clear();
            m_xmlFile = null;
        }

        public XElement GetXmlRoot()
        {
            return m_xmlFile.Element("Tgex");
        }

        public XElement GetGlobalParameterRoot()
        {
            // Takes the first included document whose key contains global.xml anywhere, so a key
            // such as levels/global.xml also matches. If there is none, global parameters come
            // from the main document.
            if (m_includeXmlFiles.Keys.Any(filename => filename.Contains("global.xml")))
            {
                return m_includeXmlFiles.First(file => file.Key.Contains("global.xml")).Value.xmlFile.Element("Tgex");
            }
            else
            {
                return GetXmlRoot();
            }
        }

        public XDocument GetXmlDocument()
        {
            return m_xmlFile;
        }

        public XDocument OpenGameData(string filename)
        {
            // Includes from a file opened earlier are dropped first, so a second call does not
            // collide with their keys.
            m_includeXmlFiles.Clear();

            m_logger.ProfilingBegin();
            m_xmlFile = m_contentLoader.LoadDataFile(filename);
            m_logger.ProfilingEnd("Load Game Data");

            m_filename = filename;

            foreach( var including in GetXmlRoot().Elements("IncludeFile"))
            {
                string fileName = including.Attribute("name").Value;

                var encryptedAttribute = including.Attribute("encrypted");

                // The encrypted attribute is optional and defaults to false. When it is present,
                // bool.Parse accepts only true or false in any case and throws on other text.
                bool encrypted = false;
                if (encryptedAttribute != null)
                {
                    encrypted = bool.Parse(encryptedAttribute.Value);
                }

                IncludeFileStruct fileStruct = new IncludeFileStruct();
                fileStruct.encryped = encrypted;

                if (encrypted)
                {
                    // Encrypted includes are read from the name plus a .bin suffix, e.g.
                    // name=levels/a with encrypted=true loads levels/a.bin. Plain includes use the
                    // name unchanged.
                    fileStruct.xmlFile = m_contentLoader.LoadEncryptedDataFile(fileName + ".bin");
                }
                else
                {
                    fileStruct.xmlFile = m_contentLoader.LoadDataFile(fileName);
                }

                m_includeXmlFiles.Add(fileName, fileStruct);
            }

            return m_xmlFile;
        }

        public void SaveGameData()
        {
        }

        public void SaveLevelData()
        {
        }

        public void SaveIncludeFilesData()
        {
        }

        public void LoadEntities()
        {
            LoadEntitiesFromFile(m_xmlFile, null);

            m_includeXmlFiles.ForEach(file => LoadEntitiesFromFile(file.Value.xmlFile, file.Value.includeOnlyList));
        }

        private void LoadEntitiesFromFile(XDocument file, List<string> includeOnlyNames)
        {
            var runtimeObjectsRoot = file.Element("Tgex");

            // Descendants finds Entity elements at any depth under Tgex. With a name list, an
            // Entity is kept only if its name attribute is in the list; with none, all Entity
            // elements are kept.
            runtimeObjectsRoot.Descendants("Entity").ForEach(dynob => 
            {
                bool isValid = true;
                if (includeOnlyNames != null)
                {
                    string nameInXmlFileToReference = dynob.Attribute("name").Value;

                    isValid = includeOnlyNames.Contains(nameInXmlFileToReference);
                }
                if (isValid)
                {
                    m_entityRepository.AddBlueprint(dynob);
                }
            });
        }

        public void LoadInstances()
        {
            LoadInstancesFromFile(m_xmlFile);
            m_includeXmlFiles.ForEach(file => LoadInstancesFromFile(file.Value.xmlFile));
        }

        private void LoadInstancesFromFile(XDocument file)
        {
            var runtimeObjectsRoot = file.Element("Tgex");

            // Unlike entities, only Instance elements that are direct children of Tgex are read.
            runtimeObjectsRoot.Elements("Instance").ForEach(dynob =>
            {
                m_entityRepository.AddInstance(dynob);
            });
        }

        public void LoadSequences()
        {
            LoadSequencesFromFile(m_xmlFile);
            m_includeXmlFiles.ForEach(file => LoadSequencesFromFile(file.Value.xmlFile));
        }

        private void LoadSequencesFromFile(XDocument file)
        {
            var runtimeObjectsRoot = file.Element("Tgex");
            var sequencerRoot = runtimeObjectsRoot.Element("Sequencer");
            if (sequencerRoot != null)
            {
                // Each document with a levelNumber attribute overwrites CurrentLevel, so the last
                // document processed wins. A non-integer value makes Int32.Parse throw.
                var levelNumberXml = sequencerRoot.Attribute("levelNumber");
                if (levelNumberXml != null)
                {
                    m_systemInfo.CurrentLevel = Int32.Parse(levelNumberXml.Value);
                }
                sequencerRoot.Descendants("Sequence").ForEach(module =>
                {
                    m_sequenceFactory.AddSequence(module);
                });
            }
        }

        /// <summary>
        /// Appends only to the Sequencer element of the main document and does nothing if that
        /// element is missing. This method does not hand the sequence to the sequence factory.
        /// </summary>
        public void AddSequence(XElement sequenceXml)
        {
            var runtimeObjectsRoot = m_xmlFile.Element("Tgex");
            var sequencerRoot = runtimeObjectsRoot.Element("Sequencer");

            if (sequencerRoot != null)
            {
                sequencerRoot.Add(sequenceXml);
            }
        }

        public void LoadGlobalProperties()
        { 
            LoadGlobalPropertiesFromFile(m_xmlFile);
            m_includeXmlFiles.ForEach(file => LoadGlobalPropertiesFromFile(file.Value.xmlFile));
        }

        private void LoadGlobalPropertiesFromFile(XDocument file)
        { 
            var runtimeObjectsRoot = file.Element("Tgex");

            // When a document has no Global element, a placeholder element named null stands in,
            // so the lookup gives no PropertyList instead of throwing, and CreateList receives
            // null.
            m_propertyFromXml.CreateList((runtimeObjectsRoot.Element("Global") ?? new XElement("null")).Element("PropertyList")).ForEach(property =>
            {
                m_globalProperties.AddProperty(property);
            });
        }

    }
}
