/*
 * Builds entities from named XML blueprints held by the entity repository. Create resolves the
 * concrete type through the Ninject kernel, using the blueprint's class attribute. FillDynob then
 * attaches properties, modules, modifiers and animations from the blueprint's lists. Last, the
 * entity is registered with the repository and initialized.
 */
using System;
using Microsoft.Xna.Framework;
using System.Xml.Linq;
using Ninject;

namespace SyveRa
{
  public class EntityFactory: IEntityFactory
  {

    [Ninject.Inject]
    public IEntityRepository m_entityRepository {protected get; set; }

    [Ninject.Inject]
    public PropertyFromXml m_propertyFromXml {protected get; set; }

    [Ninject.Inject]
    public ModifierFromXml m_modifierFromXml { protected get; set; }

    [Ninject.Inject]
    public ModuleFromXml m_modulerFromXml { protected get; set; }

    [Ninject.Inject]
    public AnimationFromXml m_animationFromXml { protected get; set; }

    [Ninject.Inject]
    public NinjectKernelWrapper m_kernel { protected get; set; }
    
    public IDynamicEntity Create(string name)
    {
      return Create(name, false);
    }

    private IDynamicEntity Create(string name, bool isInstance)
    {
      XElement blueprint = m_entityRepository.GetBlueprint(name);

      // A blueprint without a class attribute leaves className null, and reading its Value in the
      // next step throws.
      XAttribute className = blueprint.Attribute("class");

      IDynamicEntity dynob = null;;

      dynob = m_kernel.GetKernel().GetNamed<IDynamicEntity>(className.Value);

      // Filling and registering come before Initialize, so Initialize sees a fully built entity.
      FillDynob(name, dynob, isInstance);

      m_entityRepository.AddDynobToManager(dynob);
      dynob.Initialize();

      return dynob;
    }

    public void FillDynob(string name, IDynamicEntity entity)
    {
      FillDynob(name, entity, false);
    }


    public void FillDynob(string name, IDynamicEntity entity, bool isInstance)
    {
      XElement blueprint = m_entityRepository.GetBlueprint(name);

      entity.Name = name;

      m_propertyFromXml.CreateList(blueprint.Element("PropertyList")).ForEach(property => entity.AddProperty(property));
      // Each module is added and then registered with the entity as soon as it is created.
      m_modulerFromXml.CreateListWithoutParameter(blueprint.Element("ModuleList")).ForEach(m => {entity.AddModule(m); m.Register(entity);});
      m_modifierFromXml.CreateListWithoutParameter(blueprint.Element("ModifierList")).ForEach(modifier => entity.AddModifier(modifier));

      // Parameters are applied in a second pass, after every module and modifier of the blueprint
      // has been attached.
      m_modulerFromXml.AddParameter(blueprint.Element("ModuleList"), entity);
      m_modifierFromXml.AddParameter(blueprint.Element("ModifierList"), entity);

      // Only 2D entities get animations; the entity serves as both the animation container and the
      // owner.
      if (entity is IDynamicEntity2D)
      { 
        ParseAnimation((IDynamicEntity2D)entity, entity, blueprint);
      }

      if (blueprint.Attribute("managerName") == null)
      {
        entity.ManagerName = null;
      }
      else
      {
        entity.ManagerName = blueprint.Attribute("managerName").Value;
      }
    }

    public void ParseAnimation(IAnimationContainer parent, IDynamicEntity entity, XElement blueprint)
    {
      m_animationFromXml.CreateAndRegisterList(blueprint.Element("AnimationList"), (IDynamicEntity2D)entity, parent);
    }


  }
}
