/*
 * Draws an energy bar next to its entity, with a width that follows the entity's lifeEnergy.
 * Initialize looks up the position and lifeEnergy properties, loads the bar texture and treats the
 * energy at that moment as full, so it must run before the entity loses energy. Draw then scales
 * the bar and places it beside the active animation's rectangle.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SyveRa;

namespace LorraDor
{
public class EnergyBarModule : Module
{
    #region variables

    [Inject]
    public IContentLoader m_contentLoader {  private get; set; }

    [Inject]
    public IGlobalProperties m_globalProperties { private get; set; }

    [Inject]
    public ISystemInfo m_systemInfo { private get; set; }

    [Inject]
    public IGraphicsDeviceWrapper m_graphicsWrapper { private get; set; }


    [Inject]
    public ISceneManager m_sceneManager { protected get; set; }

    Vector2Property m_positionProp;
    FloatProperty m_energyProp;

    BelbedorTexture2D m_barTexture;
    float m_maxEnergy;
    #endregion
    #region methods
    public override IModule Clone()
    {
        throw new System.NotSupportedException();
    }

    public override void Initialize()
    {
        base.Initialize();
        m_positionProp = (m_entity as Entity).GetPropertyByName("position") as Vector2Property;
        m_energyProp = (m_entity as Entity).GetPropertyByName("lifeEnergy") as FloatProperty;
        m_barTexture = m_contentLoader.LoadBelbedorTexture2D("energy_bar", "gui");

        // If energy later rises above this value, the bar is drawn wider than full.
        m_maxEnergy = m_energyProp.Value;

    }

    public override void Draw()
    {
        const float barPercentage = 0.08f;
        float value = m_energyProp.Value / m_maxEnergy;

        float aspect = (float)m_barTexture.Width / (float)m_barTexture.Height;

        Rectangle rect = new Rectangle();
        // The width shrinks with the energy fraction; for example, a screen 1280 wide at half
        // energy gives 1280 × 0.08 × 0.5, about 51 pixels.
        rect.Width = (int)(m_systemInfo.GameScreenWidth * barPercentage * value);
        // The height depends only on the screen and the texture's aspect ratio, not on energy.
        rect.Height = (int)(m_systemInfo.GameScreenHeight * barPercentage / aspect);

        Vector2 pos = m_systemInfo.GameCanvasToScreen(m_positionProp.Value);

        Rectangle playerRect = (m_entity as IDynamicEntity2D).GetActiveAnimation().GetRectangle();

        // Half the animation size plus 10 pixels puts the bar's corner to the right of and above
        // the sprite around the converted position.
        rect.X = (int)(pos.X + 0.5f) + playerRect.Width / 2 + 10;
        rect.Y = (int)(pos.Y + 0.5f) - playerRect.Height / 2 - 10;


        m_sceneManager.GetSpriteBatch().Draw(
            m_barTexture,
            rect,
            null,
            Color.White);
    }

    #endregion
}
}
