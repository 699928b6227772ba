/*
 * Extends the entity contract with a 2D transform, color, brightness and animations, reached by
 * name or through its animation handler, plus its transform matrix.
 */
using Microsoft.Xna.Framework;


namespace SyveRa
{
    public interface IDynamicEntity2D : IDynamicEntity, ITransform2D, IAnimationContainer
    {
        Color Color { get; set; }
        FloatProperty BrightnessProp { get;}

        float GetBrightness();

        IAnimation GetAnimationByName(string name);
        IAnimation GetActiveAnimation();
        IEntityAnimationHandler GetAnimationHandler();
        Matrix GetTransform();
    }
}
