/*
 * Resolves a named layout profile from an XML document of Profile elements, following each
 * profile's parent attribute up to its root ancestor. Parse applies that chain from the root
 * ancestor down to the named profile, so later profiles override size and resources and add to or
 * re-parse pages of the same name. GetPage and GetResource then serve lookups against the merged
 * result.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Xml.Linq;
using System.Linq;

namespace SyveRa
{
	public class LayoutProfile
	{
		public List<LayoutPage> Pages 
		{ 
			// Pages are matched by Name, so Parse expects at most one page per name.
			get { return m_pages; }
			set { m_pages = value; }
		}

		public Dictionary<String, String> Resources
		{
			get { return m_resources; }
			set { m_resources = value; }
		}

		public Vector2 Size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		protected List<LayoutPage> m_pages = new List<LayoutPage>();

		protected Dictionary<String, String> m_resources = new Dictionary<String, String>();
		
		/// <summary>
		/// Default size used when no profile in the chain sets a size attribute.
		/// </summary>
		protected Vector2 m_size = new Vector2(480.0f, 800.0f);

		private Dictionary<String, String> m_fonts = new Dictionary<String, String>();

		//---------------------------------------------

		public LayoutProfile()
		{
		}

		//---------------------------------------------
		
		public LayoutPage GetPage(string name)
		{
			foreach (LayoutPage page in m_pages)
			{
				// Linear scan; the first page with a matching name wins, and null means no such
				// page.
				if (page.Name == name)
				{
					return page;
				}
			}
			return null;
		}

		//---------------------------------------------
		
		public string GetResource(string name)
		{
            if (m_resources.ContainsKey(name))
            {
                return m_resources[name];
            }
            // Unknown names fall back to the name itself, so callers can pass literal text where a
            // resource key is expected.
            return name;
		}

		//---------------------------------------------
		
		public void Reparse(XElement xml, string profileName)
		{
			m_pages.Clear();
			// m_size is not reset here, so a size from an earlier parse stays unless the new chain
			// sets one.
			m_resources.Clear();

			Parse(xml, profileName);
		}

		//---------------------------------------------
		
		public void Parse(XElement xml, string profileName)
		{
			Stack<XElement> profiles = new Stack<XElement>();

			// The chain is pushed child first so that popping below applies the root ancestor
			// first and the requested profile last. For a chain Child → Base, Base is applied,
			// then Child overrides it.
			XElement profile = xml.Elements("Profile").FirstOrDefault((e) => e.Attribute("name").Value.ToString() == profileName);
			while (profile != null)
			{
				profiles.Push(profile);
				
				XAttribute parentAttr = profile.Attribute("parent");
				// Cleared so the walk stops once a profile has no parent attribute or its parent
				// is not found.
				profile = null;
				
				if (parentAttr != null)
				{
					// Find the parent node
					profile = xml.Elements("Profile").FirstOrDefault((e) => e.Attribute("name").Value.ToString() == parentAttr.Value.ToString());
				}
			}

			while (profiles.Count > 0)
			{
				profile = profiles.Pop();

				XAttribute sizeAttr = profile.Attribute("size");
				if (sizeAttr != null)
				{
					m_size = sizeAttr.Value.ToString().ParseVector2();
				}

				profile.Elements("Page").ForEach((page) =>
				{
					string pageName = page.Attribute("name").Value.ToString();

					// An existing page is updated in place rather than replaced, letting a child
					// profile refine a page that an ancestor defined.
					LayoutPage layoutPage = m_pages.FirstOrDefault((p) => p.Name == pageName);

					// Page does not exist yet
					if (layoutPage == null)
					{						
						layoutPage = new LayoutPage(pageName);					
						m_pages.Add(layoutPage);						
					}

					// Parse updated contents of the page
					layoutPage.Parse(page);
					
				});

				profile.Elements("Resource").ForEach((page) =>
				{
					string name = page.Attribute("name").Value.ToString();
					string value = page.Attribute("value").Value.ToString();

					// Indexer assignment lets a later profile overwrite an ancestor's resource of
					// the same name.
					m_resources[name] = value;
				});						
			}		
		}
	}
}
