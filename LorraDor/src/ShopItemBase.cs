/*
 * Holds a shop item's id, name and description, read from XML attributes. Its price is looked up
 * by id through the injected parameter proxy.
 */
using System;
using System.Xml.Linq;

using SyveRa;

namespace LorraDor
{
	
	public class ShopItemBase
	{
		private string m_name;
		private string m_description;
        private string m_id;
		
		[Inject]
		public DataProxy m_dataProxy
		{
			protected get;
			set;
		}
		
        [Inject]
		public RunnerParameterProxy m_parameter
		{
			protected get;
			set;
		}
		
		public string Name
        {
        	get
			{ 
				return m_name;
			}
			
			set
			{
				m_name = value;
			}
        }
		
        public string Description
		{ 
			get
			{
				return m_description;
			}
			
			set
			{
				m_description = value;
			}
		}
		
		public string Id
		{
			get
			{
				return m_id;
			}
			
			set
			{
				m_id = value;
			}
		}
		
		public int GetIntId()
		{
			// The id must look like prefix_number: "item_3" gives 3, and "a_2_b" gives 2. Without
			// an underscore, index 1 throws IndexOutOfRangeException; a non-numeric part throws
			// FormatException.
			string[] splitted = m_id.Split('_');
            return int.Parse(splitted[1]);
		}
		
		public virtual int GetPrice()
		{
            return m_parameter.GetPriceByItemId(m_id);
		}
				
		public virtual void Initialize(XElement xml) 
		{
            // Attribute returns null when the attribute is absent, so each of the three attributes
            // is required or .Value throws NullReferenceException.
            m_id = xml.Attribute("id").Value;
            m_name = xml.Attribute("name").Value;
            m_description = xml.Attribute("description").Value;
		}
	}
}
