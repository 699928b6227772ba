/*
 * Builds modules and their events from XML. It asks the injected Ninject kernel for an instance
 * bound under the name in the class attribute, then copies the name and guid attributes onto it.
 * Create also adds each direct Parameter child as an InstanceParameter and, for sequence modules,
 * builds each direct Event child. The WithoutParameter variants skip both steps, and AddParameter
 * later fills in parameters by matching modules through their guid. A missing guid is generated
 * and written back into the element, so later passes over the same XML see the same guid.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

namespace SyveRa
{
	public class ModuleFromXml
	{
		[Inject]
		public NinjectKernelWrapper m_kernel{ protected get; set; }
	
		public ModuleFromXml ()
		{
		}
	
		public IModule Create (XElement moduleXml, IPropertyContainer propertyContainer)
		{
			string moduleName = moduleXml.Attribute ("class").Value;
		
			IModule module = m_kernel.GetKernel ().GetNamed<IModule> (moduleName);
		
			module.Name = moduleXml.Attribute ("name").Value;
		
			if (moduleXml.Attribute ("guid") == null) {
				moduleXml.SetAttributeValue ("guid", Guid.NewGuid ().ToString ());
			}
		
			module.Guid = moduleXml.Attribute ("guid").Value;
		
			// Pairing Descendants with the Parent check keeps only direct children, so Parameter
			// elements nested inside events are not attached to the module.
			var parameters = from parameters_node in moduleXml.Descendants ("Parameter") 
							 where parameters_node.Parent == moduleXml 
							 select parameters_node;
		
			foreach (XElement p_node in parameters) {
				module.AddParameter (InstanceParameter.GetParameter (p_node, propertyContainer));
			}

			if (module is ISequenceModule) {
				ParseEvents (moduleXml, module as ISequenceModule, propertyContainer);
			}
		
			return module;
		}
		
		
		void ParseEvents (XElement moduleXml, ISequenceModule module, IPropertyContainer propertyContainer)
		{
			// event parsing
			
			var eventsXml = from parameters_node in moduleXml.Descendants ("Event") 
							 where parameters_node.Parent == moduleXml 
							 select parameters_node;
				
			foreach (var eventXml in eventsXml) {
				ParseEvent (module, propertyContainer, eventXml);
			}
		}
		
		public IParameterEvent ParseEvent (ISequenceModule module, IPropertyContainer propertyContainer, XElement eventNode)
		{
			var className = eventNode.Attribute ("class").Value;
			
			IParameterEvent sequenceEvent = m_kernel.GetKernel ().GetNamed<IParameterEvent> (className);
			
			var parameters = from p in eventNode.Descendants ("Parameter")
									where p.Parent == eventNode
									select p;
			
			foreach (XElement p in parameters) {
				InstanceParameter param = InstanceParameter.GetParameter (p, propertyContainer);
				sequenceEvent.AddParameter (param);
			}
			
			// The event is registered on the module here, so a caller must not add the returned
			// event again.
			module.AddEvent (sequenceEvent);
			
			return sequenceEvent;
		}

		public IModule CreateWithoutParameter (XElement moduleXml)
		{
			string moduleName = moduleXml.Attribute ("class").Value;
		
			IModule module = m_kernel.GetKernel ().GetNamed<IModule> (moduleName);
		
			module.Name = moduleXml.Attribute ("name").Value;
		
			if (moduleXml.Attribute ("guid") == null) {
				moduleXml.SetAttributeValue ("guid", Guid.NewGuid ().ToString ());
			}
		
			module.Guid = moduleXml.Attribute ("guid").Value;
		
			return module;
		}

		public List<IModule> CreateListWithoutParameter (XElement modulesXml)
		{
			List<IModule> modules = new List<IModule> ();
		
			// A null element gives an empty list.
			if (modulesXml != null) {
				modulesXml.Elements ().ForEach (moduleXml => {
					IModule module = CreateWithoutParameter (moduleXml);
					modules.Add (module);
				});	
			}
			return modules;
		}
	
		public List<IModule> CreateList (XElement modulesXml, IPropertyContainer propertyContainer)
		{	
			List<IModule> modules = new List<IModule> ();
		
			if (modulesXml != null) {
				modulesXml.Elements ().ForEach (moduleXml => {
					IModule module = Create (moduleXml, propertyContainer);
					modules.Add (module);
				});	
			}
			return modules;
		}

		public void AddParameter (XElement moduleXml, IDynamicEntity entity)
		{
			if (moduleXml != null) {
				moduleXml.Elements ().ForEach (module => {
					// The looked-up module is used without a null check, so each guid in the XML
					// must already match a module on the entity.
					IModule m = entity.GetModuleByGuid (module.Attribute ("guid").Value);
					var parameters = from parameters_node in module.Descendants ("Parameter") 
									 where parameters_node.Parent == module 
									 select parameters_node;
					foreach(XElement p in parameters)
					{
						m.AddParameter(InstanceParameter.GetParameter(p, entity));
					}
				});
			}
		}
	}
}
