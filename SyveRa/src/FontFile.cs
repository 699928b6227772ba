using System.Collections.Generic;
using System.Xml.Serialization;

namespace SyveRa
{
    /// <summary>
    /// Root of a bitmap-font XML description (&lt;font&gt;), filled by XmlSerializer. Elements
    /// without a property here, such as &lt;info&gt;, are skipped.
    /// </summary>
    [XmlRoot("font")]
    public class FontFile
    {
        [XmlElement("common")]
        public FontCommon Common { get; set; }

        [XmlArray("pages")]
        [XmlArrayItem("page")]
        public List<FontPage> Pages { get; set; }

        [XmlArray("chars")]
        [XmlArrayItem("char")]
        public List<FontChar> Chars { get; set; }

        [XmlArray("kernings")]
        [XmlArrayItem("kerning")]
        public List<FontKerning> Kernings { get; set; }
    }
}
