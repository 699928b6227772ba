/*
 * Contract for a runtime game entity built from properties, modules and modifiers, each found by
 * guid or name, and modules also by type. It carries a Dead flag and the name of its entity
 * manager, has lifecycle hooks from Initialize through Recycle, and Clone produces a copy.
 */
using System;

using Microsoft.Xna.Framework;


namespace SyveRa
{
    public interface IDynamicEntity : IPropertyContainer, INamedObject, IDisposable
    {
        bool Dead { get; set; }
        string ManagerName { get; set; }

        void AddProperty(IProperty property);
        void SetPropertyByName(string propertyName, IProperty property);

        IModule GetModuleByGuid(string guid);
        IModule GetModuleByName(string name);
        void AddModule(IModule module);

        IModifier GetModifierByGuid(string guid);
        IModifier GetModifierByName(string name);
        void AddModifier(IModifier modifier);

        IModule GetModuleByType(Type type);

        void ForeachProperty(Action<IProperty> action);

        void Initialize();
        void OnStart();
        void OnEnd();
        void Update();
        void Draw();
        void Reset();
        void Recycle();

        IDynamicEntity Clone();
    }
}
