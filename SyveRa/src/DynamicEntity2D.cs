/*
 * Keeps a 2D entity's transform as named properties in the base property table and hands animation
 * work to an injected handler. The typed accessors fetch those properties by name on every call,
 * so a blueprint property that replaces one changes what the getters and GetTransform return. Each
 * lifecycle call is passed on to the handler as well as to the base modifiers and modules. Cloning
 * copies the color and a clone of every animation on top of the base copy.
 */
using System;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// Entity with a 2D transform held in the properties "position", "rotation", "origin",
    /// "alpha", "scale" and "brightness", a color, and named animations played through its
    /// EntityAnimationHandler. Positions are game canvas units, rotation is in radians.
    /// </summary>
    public class DynamicEntity2D : Entity, IDynamicEntity2D
    {
        [Inject]
        public IEntityAnimationHandler m_animationHandler { protected get; set; }

        protected Color m_color = Color.White;

        /// <summary>
        /// The transform properties start with neutral values; the blueprint's properties of the
        /// same names replace them.
        /// </summary>
        public DynamicEntity2D()
        {
            AddProperty(new Vector2Property { Name = "position" });
            AddProperty(new FloatProperty { Name = "rotation" });
            // Value and InitialValue get the same default, so the entity starts with that default
            // and it is also kept as the initial value.
            AddProperty(new Vector2Property { Name = "origin", Value = new Vector2(0.5f, 0.5f), InitialValue = new Vector2(0.5f, 0.5f) });
            AddProperty(new FloatProperty { Name = "alpha", Value = 1.0f, InitialValue = 1.0f });
            AddProperty(new Vector2Property { Name = "scale", Value = Vector2.One, InitialValue = Vector2.One });
            AddProperty(new FloatProperty { Name = "brightness", Value = 1.0f, InitialValue = 1.0f });
        }

        public Color Color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        /// <summary>
        /// Each accessor looks the name up and casts on every call; a property of another type
        /// stored under one of these names makes the cast throw.
        /// </summary>
        public Vector2Property PositionProp { get { return (Vector2Property)GetPropertyByName("position"); } }
        public FloatProperty RotationProp { get { return (FloatProperty)GetPropertyByName("rotation"); } }
        public Vector2Property OriginProp { get { return (Vector2Property)GetPropertyByName("origin"); } }
        public FloatProperty AlphaProp { get { return (FloatProperty)GetPropertyByName("alpha"); } }
        public Vector2Property ScaleProp { get { return (Vector2Property)GetPropertyByName("scale"); } }
        public FloatProperty BrightnessProp { get { return (FloatProperty)GetPropertyByName("brightness"); } }

        /// <summary>
        /// Virtual, so a subclass can supply its own position; GetTransform reads the position and
        /// rotation through these overridable getters.
        /// </summary>
        public virtual Vector2 GetPosition()
        {
            return PositionProp.Value;
        }

        public virtual float GetRotation()
        {
            return RotationProp.Value;
        }

        public Vector2 GetOrigin()
        {
            return OriginProp.Value;
        }

        public float GetAlpha()
        {
            return AlphaProp.Value;
        }

        public Vector2 GetScale()
        {
            return ScaleProp.Value;
        }

        public float GetBrightness()
        {
            return BrightnessProp.Value;
        }

        /// <summary>
        /// Rotation about the origin, then translation to the position.
        /// </summary>
        public Matrix GetTransform()
        {
            Vector2 position = GetPosition();
            Matrix transform = Matrix.CreateRotationZ(GetRotation());
            // Writing the translation row straight into the rotation matrix is the same as
            // rotating first and translating after, since the rotation's fourth row is (0,0,0,1).
            // With rotation π/2 and position (10, 20), the point (1, 0) maps to (0, 1) and then to
            // (10, 21).
            transform.M41 = position.X;
            transform.M42 = position.Y;
            return transform;
        }

        public void AddAnimation(IAnimation animation)
        {
            // Registering on every add binds the handler to this entity even before Initialize
            // runs, as when CopyTo fills a clone.
            m_animationHandler.Register(this);
            m_animationHandler.AddAnimation(animation);
        }

        public IAnimation GetAnimationByName(string name)
        {
            return m_animationHandler.GetAnimation(name);
        }

        /// <summary>
        /// The animation named by the "activeAnimation" property.
        /// </summary>
        public IAnimation GetActiveAnimation()
        {
            return m_animationHandler.GetAnimation(m_animationHandler.GetAnimation());
        }

        public IEntityAnimationHandler GetAnimationHandler()
        {
            return m_animationHandler;
        }

        /// <summary>
        /// Animations are initialized before modifiers and modules, so these can reach the sprites.
        /// </summary>
        public override void Initialize()
        {
            m_animationHandler.Register(this);
            m_animationHandler.Initialize();
            base.Initialize();
        }

        public override void OnStart()
        {
            m_animationHandler.OnStart();
            base.OnStart();
        }

        public override void Update()
        {
            // Modifiers and modules update first, so the animations see the property values set
            // this frame.
            base.Update();
            m_animationHandler.Update();
        }

        public override void Draw()
        {
            // The modules are drawn after the animations.
            m_animationHandler.Draw();
            base.Draw();
        }

        protected override void CopyTo(Entity clone)
        {
            base.CopyTo(clone);

            // The clone was made under this entity's class name, so it is expected to be a
            // DynamicEntity2D.
            DynamicEntity2D clone2D = (DynamicEntity2D)clone;
            clone2D.m_color = m_color;
            // Each animation is cloned and added through AddAnimation, which registers the clone
            // entity with the clone's handler.
            m_animationHandler.ForeachAnimation(animation => clone2D.AddAnimation(animation.Clone()));
        }

        public override void Dispose()
        {
            m_animationHandler.ForeachAnimation(animation => animation.Dispose());
        }
    }
}
