/*
 * Sprite visual with a name, guid, 2D bounding box and BelbedorTexture2D; it registers animations,
 * has separate Initialize and InitializeTexture steps, updates, draws and clones, and extends
 * IDisposable.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
    public interface ISpriteVis : IParametrizable, IDisposable
    {
        string Name { get; set; }

        string Guid { get; set; }

        AABBox2D BBox { get; set; }

        void SetTexture(BelbedorTexture2D texture);
        
        BelbedorTexture2D GetTexture();
        

        void Register(IAnimation animation);

        void Initialize();

        void InitializeTexture();

        void OnStart();

        void Update();

        void DrawSprite();

        ISpriteVis Clone();
    }
}
