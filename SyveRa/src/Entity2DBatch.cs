using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SyveRa
{
    /// <summary>
    /// One entity drawn many times: Draw draws it once per stored transform, so a module can show
    /// a swarm of identical sprites through a single entity. With no transform stored nothing is
    /// drawn.
    /// </summary>
    public class Entity2DBatch : DynamicEntity2D
    {
        protected List<Transform2DStruct> m_transforms = new List<Transform2DStruct>();

        public void AddTransform(Vector2 position, Vector2 scale, float rotation)
        {
            Transform2DStruct transform = new Transform2DStruct();
            transform.Position = position;
            transform.Scale = scale;
            transform.Rotation = rotation;
            m_transforms.Add(transform);
        }

        public void ClearTransforms()
        {
            m_transforms.Clear();
        }

        /// <summary>
        /// Each transform is written into the position, scale and rotation properties for its
        /// draw; the entity's own values are restored afterwards.
        /// </summary>
        public override void Draw()
        {
            Vector2Property positionProp = PositionProp;
            Vector2Property scaleProp = ScaleProp;
            FloatProperty rotationProp = RotationProp;

            Vector2 position = positionProp.Value;
            Vector2 scale = scaleProp.Value;
            float rotation = rotationProp.Value;

            foreach (Transform2DStruct transform in m_transforms)
            {
                positionProp.Value = transform.Position;
                scaleProp.Value = transform.Scale;
                rotationProp.Value = transform.Rotation;

                base.Draw();
            }

            positionProp.Value = position;
            scaleProp.Value = scale;
            rotationProp.Value = rotation;
        }
    }
}
