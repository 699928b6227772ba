/*
 * Applies an XNA SamplerState to the currently bound 2D texture by turning its filter and address
 * modes into OpenGL ES texture parameters. Activate sets the min and mag filters, then the S and T
 * wrap modes through GetWrapMode.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using OpenTK.Graphics.ES20;

namespace SyveRa
{
    public class SamplerStateActivator
    {
        public static void Activate(SamplerState samplerState)
        {
            // Mipmapped minification filters are chosen only when MaxMipLevel is above zero;
            // otherwise the plain Nearest or Linear filter is used.
            bool usedMipmaps = samplerState.MaxMipLevel > 0;

            switch (samplerState.Filter)
            {
                case TextureFilter.Point:

                    GL.TexParameter(All.Texture2D, All.TextureMinFilter, (int)(usedMipmaps ? All.NearestMipmapNearest : All.Nearest));
                    GL.TexParameter(All.Texture2D, All.TextureMagFilter, (int)All.Nearest);
                    break;
                case TextureFilter.Linear:
                    GL.TexParameter(All.Texture2D, All.TextureMinFilter, (int)(usedMipmaps ? All.LinearMipmapLinear : All.Linear));
                    GL.TexParameter(All.Texture2D, All.TextureMagFilter, (int)All.Linear);
                    break;
                // Anisotropic gets the same settings as Linear and sets no anisotropy level.
                // Filters not listed here leave the filter parameters unchanged.
                case TextureFilter.Anisotropic:
                    GL.TexParameter(All.Texture2D, All.TextureMinFilter, (int)(usedMipmaps ? All.LinearMipmapLinear : All.Linear));
                    GL.TexParameter(All.Texture2D, All.TextureMagFilter, (int)All.Linear);
                    break;

            }


            // Wrap modes are set whatever the filter, after the filter parameters.
            GL.TexParameter(All.Texture2D, All.TextureWrapS, GetWrapMode(samplerState.AddressU));
            GL.TexParameter(All.Texture2D, All.TextureWrapT, GetWrapMode(samplerState.AddressV));
        }

        /// <summary>
        /// Clamp, Wrap and Mirror map to ClampToEdge, Repeat and MirroredRepeat; any other mode
        /// throws NotImplementedException.
        /// </summary>
        private static int GetWrapMode(TextureAddressMode textureAddressMode)
        {
            switch (textureAddressMode)
            {
                case TextureAddressMode.Clamp:
                    return (int)All.ClampToEdge;
                case TextureAddressMode.Wrap:
                    return (int)All.Repeat;
                case TextureAddressMode.Mirror:
                    return (int)All.MirroredRepeat;
                default:
                    throw new NotImplementedException("No support for " + textureAddressMode);
            }
        }
    }
}
