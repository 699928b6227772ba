/*
 * Keeps sequence definitions as XElements identified by guid and builds ISequence instances from a
 * name or directly from XML; the stored XML and guids can be listed, looked up, deleted or
 * cleared.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace SyveRa
{
    public interface ISequenceFactory
    {
        void AddSequence(XElement module);

        void DeleteSequenceByGuid(string guid);

        
        ISequence CreateSequence(string name);

        ISequence CreateSequence(XElement sequenceXml);
    

        List<XElement> GetSequencesXml();
        List<string> GetSequencesGuid();
        XElement GetSequenceXmlByGuid(string guid);

        void Clear();

    }
}
