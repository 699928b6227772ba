/*
 * Builds a tree of animations from XML. Each element yields an IAnimation resolved from the
 * Ninject kernel and named from its name attribute. The animation is attached to its parent, then
 * filled with properties, Parameter values, modifiers and sprite visuals built by the injected
 * factories. Nested AnimationList elements recurse with the new animation as parent, so the
 * registered tree mirrors the XML nesting. The same entity is handed down to every level for
 * sprite visuals and parameters.
 */
using System.Xml.Linq;

namespace SyveRa
{
    public class AnimationFromXml
    {
        [Inject]
        public SpriteVisFromXml m_spriteVisFromXml { protected get; set; }
        [Inject]
        public PropertyFromXml m_propertyFromXml { protected get; set; }
        [Inject]
        public ModifierFromXml m_modifierFromXml { protected get; set; }

        [Inject]
        public NinjectKernelWrapper m_kernel { protected get; set; }

        public void CreateAndRegister(XElement animationXml, IDynamicEntity2D dynob, IAnimationContainer parent)
        {
            // The animation is added to and registered with its parent before any of its content
            // is filled in.
            IAnimation animation = m_kernel.GetKernel().Get<IAnimation>();
            animation.Name = ((string)animationXml.Attribute("name").Value);
            parent.AddAnimation(animation);
            animation.Register(parent);

            //create properties
            m_propertyFromXml.CreateList(animationXml.Element("PropertyList")).ForEach(property =>
            {
                animation.AddProperty(property);
            });
            // This runs after all properties are added and before parameters and modifiers, so the
            // modifier factory, which receives the animation, gets it with its properties already
            // initialized.
            animation.InitializeProperties();

            //parameter list
            AddParameter(animationXml, dynob, animation);

            //create modifiers
            m_modifierFromXml.CreateList(animationXml.Element("ModifierList"), animation).ForEach(modifier =>
            {
                animation.AddModifier(modifier);
            });

            //create spritevises
            m_spriteVisFromXml.CreateList(animationXml.Element("SpriteVisList"), dynob).ForEach(spriteVis =>
            {
                animation.AddSpriteVis(spriteVis);
            });

            //creat children animation
            CreateAndRegisterList(animationXml.Element("AnimationList"), dynob, animation);
        }

        public void CreateAndRegisterList(XElement animationSetXml, IDynamicEntity2D dynob, IAnimationContainer parent)
        {
            // A missing list element means no children. Every child element, whatever its tag, is
            // treated as an animation.
            if (animationSetXml != null)
                animationSetXml.Elements().ForEach(animationXml =>
                {
                    CreateAndRegister(animationXml, dynob, parent);
                });
        }

        private void AddParameter(XElement animationXml, IDynamicEntity2D dynob, IAnimation animation)
        {
            var parameterList = animationXml.Elements("Parameter");
            if (parameterList != null)
                parameterList.ForEach(parameterNode =>
                {
                    InstanceParameter instanceParameter = InstanceParameter.GetParameter(parameterNode, dynob);
                    animation.AddParameter(instanceParameter);
                });
        }

    }
}
