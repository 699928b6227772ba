/*
 * Contract for a named, parameterizable sequence bound to one entity through EntityName. It
 * manages modifiers and sequence modules, each of which can be added with or without its XML,
 * deleted, found by guid and iterated. It also holds an offset, a mirror flag and a way to get a
 * unique module name.
 */
using System;

using System.Xml.Linq;
using Microsoft.Xna.Framework;


namespace SyveRa
{
    public interface IEntitySequence : ISequence, IParametrizable, INamedObject
    {
        string EntityName { get; set; }

        IDynamicEntity GetEntity();

        IModifier GetModifierByGuid(string guid);
        void AddModifier(IModifier modifier);
        void DeleteModifier(IModifier modifier);
        void AddModifierAndXml(XElement modifierXml, IModifier modifier);
        void ForeachModifier(Action<IModifier> action);

        ISequenceModule GetModuleByGuid(string guid);
        void AddModule(ISequenceModule module);
        void DeleteModule(ISequenceModule module);
        void AddModuleAndXml(XElement moduleXml, ISequenceModule module);
        void ForeachModule(Action<ISequenceModule> action);

        void SetOffset(Vector2 offset);
        Vector2 GetOffset();

        void SetMirror(bool mirror);
        bool GetMirror();

        string MakeUniqueModuleName(string newModuleName);
    }
}
