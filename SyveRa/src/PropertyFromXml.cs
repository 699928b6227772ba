/*
 * Builds property objects from XML. Each element's "class" attribute names the type to create
 * through the kernel, and the new property then parses its own element.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;

namespace SyveRa
{
	public class PropertyFromXml
	{
		[Inject]
		public NinjectKernelWrapper m_kernel { protected get; set; }

		public IProperty Create(XElement propertyXml)
		{
			string propertyClass = propertyXml.Attribute("class").Value;
			IProperty prop =  m_kernel.GetKernel().GetNamed<IProperty>(propertyClass);

			prop.Parse(propertyXml);
			return prop;
		}

		public List<IProperty> CreateList(XElement propertiesXml)
		{
			var properties = new List<IProperty>();
			// A missing properties element yields an empty list rather than an error.
			if (propertiesXml == null)
			{
				return properties;
			}
			var propertyXmlList = propertiesXml.Elements();
			propertyXmlList.ForEach(propertyXml =>
			{
				var property = this.Create(propertyXml);
				properties.Add(property);
			});
			return properties;
		}
	}
}
