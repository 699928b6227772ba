/*
 * Declares one parameterless PostInject method for implementing types.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;
namespace SyveRa
{
    public interface IPostInject
    {
        void PostInject();
    }
}
