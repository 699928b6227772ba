/*
 * Exposes rotation, position, origin, alpha and scale both as property objects and as plain values
 * through matching Get methods.
 */
using Microsoft.Xna.Framework;

namespace SyveRa
{
    public interface ITransform2D
    {
        FloatProperty RotationProp { get; }
        float GetRotation();
        
        Vector2Property PositionProp { get; }
        Vector2 GetPosition();
        
        Vector2Property OriginProp { get; }
        Vector2 GetOrigin();
        
        FloatProperty AlphaProp { get; }
        float GetAlpha();

        Vector2Property ScaleProp { get; }
        Vector2 GetScale();



    }
}
