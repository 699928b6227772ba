/*
 * Turns modifier XML into IModifier objects, in one step or two. Create and CreateList add
 * parameters at once, against a given property container. CreateListWithoutParameter only builds
 * the modifiers. AddParameter later walks the same XML, finds each modifier on the entity by its
 * guid and resolves its parameters against that entity.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

namespace SyveRa
{
	/// <summary>
	/// Builds modifiers from XML as ModuleFromXml builds modules: the class attribute names the
	/// kernel binding, a missing guid is generated and written back, direct Parameter children are
	/// the parameters.
	/// </summary>
	public class ModifierFromXml
	{
		[Inject]
		public NinjectKernelWrapper m_kernel{ protected get; set; }
	
		public IModifier Create (XElement modifierXml, IPropertyContainer propertyContainer)
		{
			IModifier modifier = CreateWithoutParameter (modifierXml);
		
			foreach (XElement p_node in GetParameters (modifierXml)) {
				modifier.AddParameter (InstanceParameter.GetParameter (p_node, propertyContainer));
			}
		
			return modifier;
		}

		public IModifier CreateWithoutParameter (XElement modifierXml)
		{
			// A missing class or name attribute leaves Attribute returning null, so reading Value
			// throws.
			string modifierName = modifierXml.Attribute ("class").Value;
		
			IModifier modifier = m_kernel.GetKernel ().GetNamed<IModifier> (modifierName);
		
			modifier.Name = modifierXml.Attribute ("name").Value;
		
			// The guid is written into this XElement, so a later AddParameter pass over the same
			// element can find the modifier.
			if (modifierXml.Attribute ("guid") == null) {
				modifierXml.SetAttributeValue ("guid", Guid.NewGuid ().ToString ());
			}
		
			modifier.Guid = modifierXml.Attribute ("guid").Value;
		
			return modifier;
		}

		public List<IModifier> CreateListWithoutParameter (XElement modifiersXml)
		{
			List<IModifier> modifiers = new List<IModifier> ();
		
			// A null modifiers element gives an empty list, not an error.
			if (modifiersXml != null) {
				modifiersXml.Elements ().ForEach (modifierXml => {
					modifiers.Add (CreateWithoutParameter (modifierXml));
				});	
			}
			return modifiers;
		}
	
		public List<IModifier> CreateList (XElement modifiersXml, IPropertyContainer propertyContainer)
		{	
			List<IModifier> modifiers = new List<IModifier> ();
		
			if (modifiersXml != null) {
				modifiersXml.Elements ().ForEach (modifierXml => {
					modifiers.Add (Create (modifierXml, propertyContainer));
				});	
			}
			return modifiers;
		}

		/// <summary>
		/// Each modifier element must carry the guid assigned at creation.
		/// </summary>
		public void AddParameter (XElement modifiersXml, IDynamicEntity entity)
		{
			if (modifiersXml != null) {
				modifiersXml.Elements ().ForEach (modifierXml => {
					IModifier modifier = entity.GetModifierByGuid (modifierXml.Attribute ("guid").Value);
					foreach (XElement p in GetParameters (modifierXml)) {
						modifier.AddParameter (InstanceParameter.GetParameter (p, entity));
					}
				});
			}
		}

		private IEnumerable<XElement> GetParameters (XElement modifierXml)
		{
			// Descendants with a Parent check keeps only direct children, so Parameter elements
			// nested inside a ParameterArray parameter are not read as the modifier's own.
			return from parameters_node in modifierXml.Descendants ("Parameter") 
				   where parameters_node.Parent == modifierXml 
				   select parameters_node;
		}
	}
}
