/*
 * Makes segment 0 of the laser draw from its own list of transition textures, while every other
 * segment keeps the base texture. The texture names arrive in the "TextureArrayTransition"
 * parameter. The textures are loaded in the LoadTextures override, after the base textures. A name
 * that arrives after initialization reloads at once; one that arrives earlier waits for the normal
 * load.
 */
using System.Collections.Generic;
using SyveRa;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LorraDor
{
    public class LaserVisWithTransition : LaserVis
    {
        /// <summary>
        /// Filled only by LoadTextures, in name order with null names skipped. An index here
        /// matches a name's index only when no earlier name is null.
        /// </summary>
        protected List<SyveRa.BelbedorTexture2D> m_texturesTransition = new List<BelbedorTexture2D>();
        protected List<string> m_textureNamesTransition = new List<string>();

        public override void AddParameter(InstanceParameter parameter)
        {
            switch(parameter.name as string)
            {
                case "TextureArrayTransition":
                    // Cleared first, so a repeated parameter replaces the earlier names instead of
                    // adding to them.
                    m_textureNamesTransition.Clear();
                    ParameterArray arr = (ParameterArray)parameter.value;
                    foreach (InstanceParameter p in arr.List)
                    {
                        m_textureNamesTransition.Add((string)p.value);
                    }
                    // Before initialization the names are only stored, because the first
                    // LoadTextures call will load them.
                    if (m_initialized)
                    {
                        LoadTextures();
                    }
                    break;
            }
            // Every parameter, including this one, still goes to the base class so it can handle
            // its own names.
            base.AddParameter(parameter);
        }

        protected override void LoadTextures()
        {
            base.LoadTextures();
            // Cleared after the base load, so a reload rebuilds the list instead of appending
            // duplicates.
            m_texturesTransition.Clear();

            foreach (string textureName in m_textureNamesTransition)
            {
                if (textureName == null)
                    continue;
                BelbedorTexture2D texture = m_contentLoader.LoadBelbedorTexture2D(textureName, "level");
                m_texturesTransition.Add(texture);
            }
        }

        protected override SyveRa.BelbedorTexture2D GetDrawTexture(int segmentId)
        {
            // Uses the base class's m_currentTexture as the index, so the transition list needs at
            // least m_currentTexture + 1 entries.
            if (segmentId == 0)
                return m_texturesTransition[m_currentTexture];
            else
                return m_texture;
        }
    }
}
