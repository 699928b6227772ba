/*
 * Extends ISequence with a link to one IDynamicEntity, a LinkedEntityGui string, and methods to
 * add or replace named properties.
 */
using Microsoft.Xna.Framework;
namespace SyveRa
{
    public interface ILinkedEntitySequence : ISequence, IParametrizable, INamedObject, IPropertyContainer
    {
        void SetLinkedEntity(IDynamicEntity entity);
        IDynamicEntity GetLinkedEntity();

        void AddProperty(IProperty property);

        void SetPropertyByName(string propertyName, IProperty property);

        string LinkedEntityGui { get; set; }
    }
}
