/*
 * Serializable collision map: a flat int array with width, height and a name.
 */
using System.Xml.Serialization;

namespace SyveRa
{
    [System.Serializable]
    public struct XmlSerializeCollisionMapStruct
    {
        public  int[] Map;
        public int Width;
        public int Height;
        public string Name;
    }    
}
