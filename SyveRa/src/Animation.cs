/*
 * Builds a tree of animations whose transforms are worked out on demand: each getter reads this
 * node's property and combines it with the value of the parent animation, or of the entity at the
 * root, so no world transform is cached. Properties come in by name through AddProperty, and
 * InitializeProperties must run afterwards to bind the five transform fields that the getters
 * read. Adding a child, modifier or sprite visual registers it with this node. Initialize, OnStart
 * and Update go to modifiers, then sprite visuals, then child animations; Draw and Dispose go only
 * to the last two. Clone rebuilds the same tree through the injection kernel with copied
 * properties.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// A node of an entity's animation tree: sprite visuals, modifiers and child animations. Its
    /// transform is relative to its parent (the parent animation, else the entity): the position
    /// is an offset added to the parent's, rotation adds, scale and alpha multiply. A property not
    /// found here is looked up in the parent.
    /// </summary>
    public class Animation : IAnimation
    {
        /// <summary>
        /// Supplies YRatioFixFactor for GetPosition.
        /// </summary>
        [Inject]
        public ISystemInfo m_systemInfo { protected get; set; }

        /// <summary>
        /// Used by Clone.
        /// </summary>
        [Inject]
        public NinjectKernelWrapper m_kernelWrapper { protected get; set; }

        protected string m_name;
        protected bool m_active = true;
        protected bool m_finished;
        protected bool m_repeat;
        protected string m_followAnimation;
        protected bool m_ignoreRatioCorrection;

        /// <summary>
        /// Set only for a child animation; a root animation keeps it null and uses m_entity.
        /// </summary>
        protected IAnimation m_parent;
        protected IDynamicEntity2D m_entity;

        /// <summary>
        /// Keyed by name, so a second property under a name already present replaces the first.
        /// </summary>
        protected Dictionary<string, IProperty> m_properties = new Dictionary<string, IProperty>();
        protected List<IModifier> m_modifiers = new List<IModifier>();
        protected List<ISpriteVis> m_spriteVises = new List<ISpriteVis>();
        protected List<IAnimation> m_animations = new List<IAnimation>();

        protected Vector2Property m_positionProp;
        protected FloatProperty m_rotationProp;
        protected Vector2Property m_originProp;
        protected FloatProperty m_alphaProp;
        protected Vector2Property m_scaleProp;

        public string Name { get { return m_name; } set { m_name = value; } }
        public bool Active { get { return m_active; } set { m_active = value; } }
        public bool Finished { get { return m_finished; } set { m_finished = value; } }
        public bool Repeat { get { return m_repeat; } set { m_repeat = value; } }
        public string FollowAnimation { get { return m_followAnimation; } set { m_followAnimation = value; } }
        public IAnimation Parent { get { return m_parent; } set { m_parent = value; } }

        /// <summary>
        /// When set, the Y offset of the position is used as given; otherwise it is scaled by
        /// ISystemInfo.YRatioFixFactor like the offsets of the data files.
        /// </summary>
        public bool IgnoreRatioCorrection { get { return m_ignoreRatioCorrection; } set { m_ignoreRatioCorrection = value; } }

        /// <summary>
        /// Child animations reach the entity through their parent.
        /// </summary>
        public IDynamicEntity2D Entity
        {
            // For a child two levels down, the call passes to its parent, then to the root, which
            // returns its m_entity.
            get { return m_parent != null ? m_parent.Entity : m_entity; }
            set { m_entity = value; }
        }

        public Vector2Property PositionProp { get { return m_positionProp; } }
        public FloatProperty RotationProp { get { return m_rotationProp; } }
        public Vector2Property OriginProp { get { return m_originProp; } }
        public FloatProperty AlphaProp { get { return m_alphaProp; } }
        public Vector2Property ScaleProp { get { return m_scaleProp; } }

        /// <summary>
        /// The parent is an animation or the entity.
        /// </summary>
        public void Register(IAnimationContainer parent)
        {
            if (parent is IAnimation)
            {
                m_parent = (IAnimation)parent;
            }
            else
            {
                // A container that is neither an animation nor an entity leaves the entity null.
                m_entity = parent as IDynamicEntity2D;
            }
        }

        private ITransform2D GetParentTransform()
        {
            if (m_parent != null)
            {
                return m_parent;
            }
            // At the root this is m_entity, so the root's transform is the entity's.
            return Entity;
        }

        public Vector2 GetPosition()
        {
            // An offset of (0.1, 0.2) with YRatioFixFactor 0.75 becomes (0.1, 0.15) and is added
            // to the parent's position; the offset is neither turned by the parent's rotation nor
            // scaled by its scale.
            Vector2 offset = m_positionProp.Value;
            if (!m_ignoreRatioCorrection)
            {
                offset.Y *= m_systemInfo.YRatioFixFactor;
            }
            return GetParentTransform().GetPosition() + offset;
        }

        public float GetRotation()
        {
            return GetParentTransform().GetRotation() + m_rotationProp.Value;
        }

        public Vector2 GetOrigin()
        {
            // The origin belongs to this node alone and is not combined with the parent's.
            return m_originProp.Value;
        }

        public float GetAlpha()
        {
            // A parent alpha of 0.5 and an own alpha of 0.8 give 0.4.
            return GetParentTransform().GetAlpha() * m_alphaProp.Value;
        }

        public Vector2 GetScale()
        {
            // Vector2 multiplication works per component: a parent scale of (2, 1) times an own
            // scale of (0.5, 0.5) gives (1, 0.5).
            return GetParentTransform().GetScale() * m_scaleProp.Value;
        }

        public void AddProperty(IProperty property)
        {
            m_properties[property.Name] = property;
        }

        /// <summary>
        /// Takes the transform properties from the added ones; those missing get neutral values:
        /// no offset, no rotation, the origin in the middle of the sprite, full alpha, scale one.
        /// </summary>
        public void InitializeProperties()
        {
            // Each cast requires that a property already added under that name has the matching
            // type, or it throws InvalidCastException.
            m_positionProp = (Vector2Property)GetOrAddProperty(new Vector2Property { Name = "position" });
            m_rotationProp = (FloatProperty)GetOrAddProperty(new FloatProperty { Name = "rotation" });
            m_originProp = (Vector2Property)GetOrAddProperty(new Vector2Property { Name = "origin", Value = new Vector2(0.5f, 0.5f), InitialValue = new Vector2(0.5f, 0.5f) });
            m_alphaProp = (FloatProperty)GetOrAddProperty(new FloatProperty { Name = "alpha", Value = 1.0f, InitialValue = 1.0f });
            m_scaleProp = (Vector2Property)GetOrAddProperty(new Vector2Property { Name = "scale", Value = Vector2.One, InitialValue = Vector2.One });
        }

        /// <summary>
        /// An existing property wins and the default is dropped, so properties added before
        /// InitializeProperties keep their values, and a second call binds the same objects.
        /// </summary>
        private IProperty GetOrAddProperty(IProperty defaultProperty)
        {
            IProperty property;
            if (!m_properties.TryGetValue(defaultProperty.Name, out property))
            {
                property = defaultProperty;
                m_properties.Add(property.Name, property);
            }
            return property;
        }

        public IProperty GetPropertyByName(string name)
        {
            IProperty property;
            if (m_properties.TryGetValue(name, out property))
            {
                return property;
            }
            // Only the root reaches the entity directly; a child's lookup climbs through each
            // parent, and the chain ends at the entity.
            if (m_parent != null)
            {
                return m_parent.GetPropertyByName(name);
            }
            if (Entity != null)
            {
                return Entity.GetPropertyByName(name);
            }
            return null;
        }

        /// <summary>
        /// Sprite visuals and modifiers are looked up by their name.
        /// </summary>
        public IParametrizable GetParameterContainer(string typeClassString, string idName)
        {
            // Sprite visuals are searched before modifiers, so a visual wins over a modifier of
            // the same name; the type string is not used.
            IParametrizable container = GetSpriteVisByName(idName);
            if (container == null)
            {
                container = m_modifiers.Find(modifier => modifier.Name == idName);
            }
            return container;
        }

        public void AddParameter(InstanceParameter parameter)
        {
            // Unknown names are ignored; each value must be boxed as the exact type it is cast to.
            switch (parameter.name)
            {
                case "Active":
                    m_active = (bool)parameter.value;
                    break;
                case "Repeat":
                    m_repeat = (bool)parameter.value;
                    break;
                case "FollowAnimation":
                    m_followAnimation = (string)parameter.value;
                    break;
            }
        }

        public void AddModifier(IModifier modifier)
        {
            m_modifiers.Add(modifier);
            // The modifier is registered after it is added, with this animation as its container;
            // sprite visuals and child animations below follow the same order.
            modifier.Register(this);
        }

        public void AddSpriteVis(ISpriteVis spriteVis)
        {
            m_spriteVises.Add(spriteVis);
            spriteVis.Register(this);
        }

        public void AddAnimation(IAnimation animation)
        {
            m_animations.Add(animation);
            animation.Register(this);
        }

        /// <summary>
        /// Searches the whole subtree below this animation; null when no animation has the name.
        /// </summary>
        public IAnimation GetAnimationByName(string name)
        {
            // The search goes depth first in the order added: a match below the first child is
            // found before the second child itself is checked.
            foreach (IAnimation animation in m_animations)
            {
                if (animation.Name == name)
                {
                    return animation;
                }
                IAnimation found = animation.GetAnimationByName(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public ISpriteVis GetSpriteVisByName(string name)
        {
            return m_spriteVises.Find(spriteVis => spriteVis.Name == name);
        }

        public ISpriteVis GetSpriteVisByGuid(string guid)
        {
            return m_spriteVises.Find(spriteVis => spriteVis.Guid == guid);
        }

        /// <summary>
        /// The first sprite visual added, or null.
        /// </summary>
        public ISpriteVis GetDefaultVis()
        {
            if (m_spriteVises.Count > 0)
            {
                return m_spriteVises[0];
            }
            return null;
        }

        /// <summary>
        /// The default visual's box (game canvas units, relative to the origin) scaled, rotated
        /// and moved to the animation's position.
        /// </summary>
        public AABBox2D GetTransformedBBox()
        {
            AABBox2D box = new AABBox2D();
            // GetDefaultVis must return a visual, as its box is read directly.
            box.Set(GetDefaultVis().BBox);
            // Scaling and rotating come before the move, so both act about the animation's origin
            // rather than about the canvas's zero point.
            box.Scale(GetScale());

            float rotation = GetRotation();
            if (rotation != 0)
            {
                box.Transform(Matrix.CreateRotationZ(rotation));
            }

            box.Translate(GetPosition());
            return box;
        }

        /// <summary>
        /// The default visual's screen rectangle.
        /// </summary>
        public Rectangle GetRectangle()
        {
            // The cast requires the default visual to be a SpriteVis.
            return ((SpriteVis)GetDefaultVis()).GetRectangle();
        }

        public BelbedorTexture2D GetTexture()
        {
            return GetDefaultVis().GetTexture();
        }

        public void Initialize()
        {
            // Each list runs in the order its members were added.
            m_modifiers.ForEach(modifier => modifier.Initialize());
            m_spriteVises.ForEach(spriteVis => spriteVis.Initialize());
            m_animations.ForEach(animation => animation.Initialize());
        }

        public void OnStart()
        {
            // Nothing in this class sets Finished back to true except the property setter.
            m_finished = false;
            m_modifiers.ForEach(modifier => modifier.OnStart());
            m_spriteVises.ForEach(spriteVis => spriteVis.OnStart());
            m_animations.ForEach(animation => animation.OnStart());
        }

        public void Update()
        {
            // Active gates only the modifiers here; sprite visuals and children update even when
            // this animation is inactive, as the animation's own Active flag is checked only in
            // Draw.
            foreach (IModifier modifier in m_modifiers)
            {
                if (modifier.Active)
                {
                    modifier.Update();
                }
            }
            m_spriteVises.ForEach(spriteVis => spriteVis.Update());
            m_animations.ForEach(animation => animation.Update());
        }

        /// <summary>
        /// An inactive animation draws neither itself nor its children.
        /// </summary>
        public void Draw()
        {
            if (!m_active)
            {
                return;
            }
            m_spriteVises.ForEach(spriteVis => spriteVis.DrawSprite());
            m_animations.ForEach(animation => animation.Draw());
        }

        public IAnimation Clone()
        {
            // The kernel, not new, creates the copy, so its injected members are filled.
            Animation clone = (Animation)m_kernelWrapper.GetKernel().Get<IAnimation>();
            clone.m_name = m_name;
            clone.m_active = m_active;
            clone.m_repeat = m_repeat;
            clone.m_followAnimation = m_followAnimation;
            // Finished, the parent and the entity are not copied; the clone stays unattached until
            // it is added to a container.
            clone.m_ignoreRatioCorrection = m_ignoreRatioCorrection;

            foreach (IProperty property in m_properties.Values)
            {
                clone.AddProperty(property.Clone());
            }
            // Runs after the cloned properties are in, so the clone's transform fields point at
            // its own copies and the two animations never share a property.
            clone.InitializeProperties();

            foreach (IModifier modifier in m_modifiers)
            {
                IModifier modifierClone = modifier.Clone();
                // Name and Guid are set after cloning so a lookup by name or guid finds the copy
                // as it found the original; sprite visuals get only their Guid.
                modifierClone.Name = modifier.Name;
                modifierClone.Guid = modifier.Guid;
                clone.AddModifier(modifierClone);
            }

            foreach (ISpriteVis spriteVis in m_spriteVises)
            {
                ISpriteVis spriteVisClone = spriteVis.Clone();
                spriteVisClone.Guid = spriteVis.Guid;
                clone.AddSpriteVis(spriteVisClone);
            }

            // Child animations are cloned recursively and registered with the clone, rebuilding
            // the whole subtree.
            m_animations.ForEach(animation => clone.AddAnimation(animation.Clone()));
            return clone;
        }

        public void Dispose()
        {
            // Modifiers are not disposed here.
            m_spriteVises.ForEach(spriteVis => spriteVis.Dispose());
            m_animations.ForEach(animation => animation.Dispose());
        }
    }
}
