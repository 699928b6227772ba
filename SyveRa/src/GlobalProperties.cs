/*
 * Keeps one list of properties that can be looked up by name, reset together or cleared together.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SyveRa
{
	/// <summary>
	/// Global properties are shared across all the game objects
	/// </summary>
	public class GlobalProperties : IGlobalProperties
	{
		public List<IProperty> PropertyList
		{
			get { return m_propertyList; }
			set { m_propertyList = value; }
		}

		public void AddProperty(IProperty property)
		{
			m_propertyList.Add(property);
		}

		/// <summary>
		/// A linear search that returns the first property whose name matches, or null. Each entry
		/// is cast to Property, so entries must be Property instances.
		/// </summary>
		public IProperty GetPropertyByName(string name)
		{
			foreach (Property prop in m_propertyList)
			{
				if (prop.Name == name)
				{
					return prop;
				}
			}

			return null;
		}

		public void Reset()
		{
			foreach (Property prop in m_propertyList)
			{
				prop.Reset();
			}
		}

		public void Clear()
		{
			m_propertyList.Clear();
		}

		protected List<IProperty> m_propertyList = new List<IProperty>();

	}
}
