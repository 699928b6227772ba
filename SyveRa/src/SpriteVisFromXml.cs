/*
 * Builds sprite visuals from XML. Each one is created by its "class" attribute through the kernel,
 * then named and given a guid. Every child element is fed to it as a parameter resolved against
 * the given property container.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System;

namespace SyveRa
{
	public class SpriteVisFromXml
	{
		[Inject]
		public NinjectKernelWrapper m_kernel { protected get; set; }
		
		public ISpriteVis Create(XElement spriteVisXml, IPropertyContainer propertyContainer)
		{
			string name = spriteVisXml.Attribute("name").Value;
			string className = spriteVisXml.Attribute("class").Value;

			ISpriteVis spriteVis = null;
			spriteVis = m_kernel.GetKernel().GetNamed<ISpriteVis>(className);

			spriteVis.Name = name;
			// A missing guid is generated and written back into the XML element, so later reads of
			// that same element give the same id.
			if (spriteVisXml.Attribute("guid") == null)
			{
				spriteVisXml.SetAttributeValue("guid", Guid.NewGuid().ToString());
			}
			spriteVis.Guid = spriteVisXml.Attribute("guid").Value;


			var instanceParameters = spriteVisXml.Elements();
			foreach (var instanceParameterXml in instanceParameters)
			{
				spriteVis.AddParameter(InstanceParameter.GetParameter(instanceParameterXml, propertyContainer));
			}
			return spriteVis;
		}

		public List<ISpriteVis> CreateList(XElement spriteVisSetXml, IPropertyContainer propertyContainer)
		{
			var spriteVisList = new List<ISpriteVis>();
			// A null set element yields an empty list.
			if (spriteVisSetXml == null)
			{
				return spriteVisList;
			}
			var spriteVisXmlList = spriteVisSetXml.Elements();
			spriteVisXmlList.ForEach(spriteVisXml =>
			{
				var spriteVis = this.Create(spriteVisXml, propertyContainer);
				spriteVisList.Add(spriteVis);
			});
			return spriteVisList;
		}

	}
}
