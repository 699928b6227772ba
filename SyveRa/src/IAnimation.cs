/*
 * Contract for a named animation node that is transformable, holds properties and can contain
 * further animations. It links to a parent animation and an owning 2D entity, and finds child
 * animations and sprite visuals by name or guid. Active, Finished, Repeat and FollowAnimation
 * expose playback state. Register, OnStart, Initialize, Update and Draw are its lifecycle hooks,
 * Clone creates a copy, and Dispose releases it.
 */
using System;

using Microsoft.Xna.Framework;



namespace SyveRa
{
    public interface IAnimation : ITransform2D, IPropertyContainer, IAnimationContainer, IDisposable
    {
        string              Name { get; set; }
        bool                Active { get; set; }
        bool                Finished { get; set; }
        bool                Repeat { get; set; }
        string              FollowAnimation { get; set; }

        IAnimation          Parent { get; set; }

        IDynamicEntity2D    Entity { get; set; }

        IAnimation          GetAnimationByName(string name);
        ISpriteVis          GetSpriteVisByName(string name);
        ISpriteVis          GetSpriteVisByGuid(string guid);
        ISpriteVis          GetDefaultVis();

        AABBox2D            GetTransformedBBox();

        bool                IgnoreRatioCorrection { get; set; }

        void                AddProperty(IProperty property);
        void                InitializeProperties();

        void                AddModifier(IModifier modifier);
        void                AddSpriteVis(ISpriteVis spriteVis);
        void                AddParameter(InstanceParameter parameter);

        void                Register(IAnimationContainer parent);
        void                OnStart();
        void                Initialize();
        void                Update();
        void                Draw();

        Rectangle           GetRectangle();
        BelbedorTexture2D        GetTexture();

        IAnimation          Clone();
    }
}
