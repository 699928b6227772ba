/*
 * An ITransform2D that also exposes a settable Alpha float.
 */
namespace SyveRa
{
    public interface IStaticEntity : ITransform2D
    {
        float Alpha { get; set; }
    }
}
