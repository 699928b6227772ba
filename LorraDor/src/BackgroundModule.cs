/*
 * Sets up a layered scrolling background for its entity. Parameters fill per-layer scroll speeds,
 * parallax factors and texture name lists; Initialize pushes all of them into the injected
 * background manager. Update and Draw then forward to that manager each frame, with Draw passing
 * the entity's alpha. After Initialize, speed and parallax changes are sent to the manager at
 * once, and replacing a layer's texture list rebuilds every layer.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
	public class BackgroundModule : Module
	{
        private float[] m_scroll;
        private float[] m_parallax;

        private List<string>[] m_textures;
        private bool m_initialized;

        [Inject]
        public IBackgroundManager m_backgroundManager { private get; set; }

        /// <summary>
        /// Starts at 3 and sizes the arrays in the constructor; Initialize may lower it to 2. The
        /// arrays stay at 3 entries, so third-layer parameters are still stored but no longer used.
        /// </summary>
        private int m_numOfLayers = 3;
        
        public BackgroundModule() 
		{
            m_scroll = new float[m_numOfLayers];
            m_parallax = new float[m_numOfLayers];
            m_textures = new List<string>[m_numOfLayers];

            for (int i = 0; i < m_numOfLayers; ++i )
            {
                m_textures[i] = new List<string>();   
            }

			m_initialized = false;
		}
		
		public override IModule Clone()
		{
			throw new System.NotSupportedException();
		}

		public override void Initialize() 
		{
			base.Initialize();

            // This check runs only once, before the first LoadTextures, so third-layer textures
            // must arrive before Initialize for a third layer to exist.
            if (m_textures[2].Count == 0)
            {
                m_numOfLayers = 2;
            }
			
            LoadTextures();

            m_initialized = true;
		}

        private void LoadTextures()
        {
            // LoadTextures also runs again after Initialize whenever a layer's textures are
            // replaced, so each call clears the manager and rebuilds every layer from the current
            // arrays.
            m_backgroundManager.Clear();

            for (int i = 0; i < m_numOfLayers; ++i)
            {
                m_backgroundManager.AddLayer(m_scroll[i], m_parallax[i]);

                // Depth follows list order within a layer: the first texture gets z 0, the second
                // 1, the third 2.
                float z = 0.0f;

                foreach(var texture in m_textures[i])
                {
                    m_backgroundManager.AddBackground(new BackGroundElementDefinition(texture, z), i);
                    ++z;
                }
            }

            
            m_backgroundManager.Initialize();
        }
		
		public override void OnStart() 
		{
			base.OnStart();
		}
		
		public override void Update() 
		{
            m_backgroundManager.Update();
		}
		
		public override void AddParameter(InstanceParameter parameter)
		{
            switch (parameter.name)
            {
                case "ScrollSpeed1":
                    // The unboxing casts need the exact boxed type, so a value stored as double or
                    // int throws InvalidCastException.
                    m_scroll[0] = (float)parameter.value;
                    break;

                case "ScrollSpeed2":
                    m_scroll[1] = (float)parameter.value;
                    break;

                case "ScrollSpeed3":
                    m_scroll[2] = (float)parameter.value;
                    break;
                
                case "Parallax1":
                    m_parallax[0] = (float)parameter.value;
                    break;

                case "Parallax2":
                    m_parallax[1] = (float)parameter.value;
                    break;

                case "Parallax3":
                    m_parallax[2] = (float)parameter.value;
                    break;

                case "Layer1":
                    AddLayerTextures(parameter, 0);
                    break;

                case "Layer2":
                    AddLayerTextures(parameter, 1);
                    break;

                case "Layer3":
                    AddLayerTextures(parameter, 2);
                    break;
            }

			base.AddParameter(parameter);

            // Every change after Initialize resends the speed and parallax of every active layer,
            // not just the one that changed.
            if (m_initialized)
            {
                for (int i = 0; i < m_numOfLayers; ++i)
                {
                    m_backgroundManager.SetLayerScrollSpeed(i, m_scroll[i]);
                    m_backgroundManager.SetLayerParallax(i, m_parallax[i]);
                }
            }
		}

        private void AddLayerTextures(InstanceParameter parameter, int layerId)
        {
            // A new list replaces the old one, so an empty array leaves the layer with no
            // textures.
            m_textures[layerId].Clear();

            ParameterArray array = (ParameterArray)parameter.value;

            foreach(var param in array.List)
            {
                // Resolves to the private two-argument overload, which keeps only the entries
                // named "AnimationTexture".
                AddParameter(param, layerId);
            }

            if (m_initialized)
            {
                LoadTextures();
            }
        }

        private void AddParameter(InstanceParameter parameter, int layer)
        {
            switch (parameter.name)
            {
                case "AnimationTexture" :
                    m_textures[layer].Add((string)parameter.value);
                    break;
            }
        }

        public override void Draw()
        {
            base.Draw();

            // Assumes the owning entity is a DynamicEntity2D; any other type throws on this cast.
            float alpha = ((DynamicEntity2D)m_entity).GetAlpha();
            
            m_backgroundManager.Draw(alpha);
        }
	}
}
