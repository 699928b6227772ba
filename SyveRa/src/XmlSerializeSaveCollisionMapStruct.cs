/*
 * Serializable list of collision maps held in their XML-serializable struct form.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyveRa
{
    [System.Serializable]
    public struct XmlSerializeSaveCollisionMapStruct
    {
        public List<XmlSerializeCollisionMapStruct> MapList;
    }	
}
