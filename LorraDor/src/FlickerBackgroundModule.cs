/*
 * Background that flickers by switching among a list of textures at random intervals. AddParameter
 * collects texture names from a TextureList array, plus the minimum and maximum number of 30 fps
 * frames a texture stays. Initialize loads the textures, and a TextureList that arrives later
 * reloads them at once. Update picks a new, different texture index whenever level time reaches
 * the scheduled change, and Draw draws the texture at that index.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using System.Collections.Generic;
using SyveRa;

namespace LorraDor
{
public class FlickerBackgroundModule : Module
{
    #region variables

    [Inject]
    public IContentLoader m_contentLoader { private get; set; }

    [Inject]
    public IGlobalProperties m_globalProperties { private get; set; }

    [Inject]
    public ISystemInfo m_systemInfo { private get; set; }

    [Inject]
    public IGraphicsDeviceWrapper m_graphicsWrapper { private get; set; }

    [Inject]
    public IGameTime m_gameTime { private get; set; }


    [Inject]
    public Player m_player { private get; set; }

    [Inject]
    public ISceneManager m_sceneManager { protected get; set; }

    Vector2Property m_positionProp;

    List<string> m_textureNames;
    List<BelbedorTexture2D> m_textures;

    /// <summary>
    /// Set after the first load; before that, a TextureList only records names and Initialize loads
    /// them.
    /// </summary>
    bool m_initialized = false;

    float m_maxFrameRepeat;
    float m_minFrameRepeat;
    /// <summary>
    /// Zero makes the first Update choose a texture straight away.
    /// </summary>
    float m_nextTextureTime = 0;

    /// <summary>
    /// Because Update always moves away from the current index, the first pick is never index 0.
    /// </summary>
    int m_textureId = 0;


    SyveRa.Random m_random = new SyveRa.Random();

    #endregion
    #region methods

    public FlickerBackgroundModule()
    {
        m_textureNames = new List<string>();
        m_textures = new List<BelbedorTexture2D>();
    }

    public override IModule Clone()
    {
        throw new NotSupportedException();
    }

    public override void Initialize()
    {
        base.Initialize();
        m_positionProp = (m_entity as Entity).GetPropertyByName("position") as Vector2Property;

        LoadTextures();
        m_initialized = true;
    }

    void LoadTextures()
    {
        m_textures.Clear();
        foreach (string name in m_textureNames)
        {
            m_textures.Add(m_contentLoader.LoadBelbedorTexture2D(name, "level"));
        }
    }

    public override void OnStart()
    {
        base.OnStart();
        // next textureId is set without repeat in Update function
        m_nextTextureTime = 0;
    }

    #endregion

    #region ownparameters


    public override void AddParameter(InstanceParameter parameter)
    {

        switch (parameter.name)
        {
            case "MaxFrameRepeat":
                m_maxFrameRepeat = (float)parameter.value;
                break;
            case "MinFrameRepeat":
                m_minFrameRepeat = (float)parameter.value;
                break;

            case "TextureList":
                AddLayerTextures(parameter, 0);
                break;
            default:
                break;
        }

        base.AddParameter(parameter);
    }

    void AddLayerTextures(InstanceParameter parameter, int layerId)
    {
        // Each TextureList replaces the earlier names rather than adding to them.
        m_textureNames.Clear();
        ParameterArray pa = (ParameterArray)parameter.value;
        foreach (InstanceParameter param in pa.List)
        {
            // This calls the private two-argument overload, so the entries are not passed to the
            // base class.
            AddParameter(param, layerId);
        }
        if (m_initialized)
        {
            LoadTextures();
        }
    }

    void AddParameter(InstanceParameter parameter, int layer)
    {
        switch (parameter.name)
        {
            case "AnimationTexture":
                m_textureNames.Add((string)parameter.value);
                break;

        }
    }
    #endregion

    public override void Update()
    {
        // select current textures and next time for that
        if (m_nextTextureTime <= m_gameTime.GetLevelTime())
        {
            // Repeats are counted in 30 fps frames; for example, MinFrameRepeat 2 and
            // MaxFrameRepeat 4 give 66.7 to 133.3 ms between changes.
            float frameTimeMs = 1000.0f / 30.0f;
            float minTime = frameTimeMs * m_minFrameRepeat;
            float maxTime = frameTimeMs * m_maxFrameRepeat;
            float intervalMs = m_random.Between(minTime, maxTime);
            // The next change is scheduled from the current level time, not from the deadline that
            // was reached.
            m_nextTextureTime = m_gameTime.GetLevelTime() + intervalMs;
            int previousId = m_textureId;
            // force texture to change
            while (previousId == m_textureId)
            {
                // The loop only ends once Next returns an index other than the previous one, so
                // the range it is given must contain another index.
                m_textureId = m_random.Next(0, m_textures.Count - 1);
            }
        }
    }

    public override void Draw()
    {
        Rectangle rect = new Rectangle();
        rect.Width = m_systemInfo.Width;
        rect.Height = m_systemInfo.Height;
        Vector2 pos = m_positionProp.Value * m_systemInfo.ScreenSize;
        rect.X = (int)(pos.X + 0.5f);
        rect.Y = (int)(pos.Y + 0.5f);

        // Uses the index chosen by Update; with no loaded textures this lookup fails.
        BelbedorTexture2D tex = m_textures[m_textureId];
        float aspect = (float)tex.Width / (float)tex.Height;
        rect.Width = (int)((float)rect.Height * aspect);

        m_sceneManager.DrawGameSprite(tex, Vector2.Zero, Vector2.One);
    }
}
}
