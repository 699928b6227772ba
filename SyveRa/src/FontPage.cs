/*
 * Declares two property holders for System.Xml.Serialization, where each property is bound to the
 * XML attribute named in its XmlAttribute. FontPage holds a page id and file name, and FontCommon
 * holds a set of integer font settings.
 */
namespace SyveRa
{
	public class FontPage
    	{
        	[System.Xml.Serialization.XmlAttributeAttribute("id")]
        	public int ID { get; set; }

		[System.Xml.Serialization.XmlAttributeAttribute("file")]
        	public string File { get; set; }
    	}

    	public class FontCommon
    	{
        	[System.Xml.Serialization.XmlAttributeAttribute("lineHeight")]
        	public int LineHeight { get; set; }

        	[System.Xml.Serialization.XmlAttributeAttribute("base")]
        	public int Base { get; set; }

        	[System.Xml.Serialization.XmlAttributeAttribute("scaleW")]
        	public int ScaleW { get; set; }

        	[System.Xml.Serialization.XmlAttributeAttribute("scaleH")]
        	public int ScaleH { get; set; }

        	[System.Xml.Serialization.XmlAttributeAttribute("pages")]
        	public int Pages { get; set; }

        	[System.Xml.Serialization.XmlAttributeAttribute("packed")]
        	public int Packed { get; set; }

        	/// <summary>
        	/// The XML names here (alphaChnl and the other Chnl attributes) differ from the
        	/// property names. A property can be renamed freely, but the attribute string must keep
        	/// matching the source XML.
        	/// </summary>
        	[System.Xml.Serialization.XmlAttributeAttribute("alphaChnl")]
        	public int AlphaChannel { get; set; }

        	[System.Xml.Serialization.XmlAttributeAttribute("redChnl")]
        	public int RedChannel { get; set; }

        	[System.Xml.Serialization.XmlAttributeAttribute("greenChnl")]
        	public int GreenChannel { get; set; }

        	[System.Xml.Serialization.XmlAttributeAttribute("blueChnl")]
        	public int BlueChannel { get; set; }
    	}
}
