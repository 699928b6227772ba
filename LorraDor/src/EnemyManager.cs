/*
 * Handles what happens when an enemy is destroyed: it plays a sound, spawns explosion effects,
 * drops voltage items and updates the score, using services set through the Inject properties.
 * EnemyDestroy also marks the entity dead and takes its number of explosions from the entity's
 * numExplosions property. EnemyFromBatchDestroy leaves the entity alive and shows one explosion at
 * a position the caller supplies.
 */
using SyveRa;
using Microsoft.Xna.Framework;
namespace LorraDor
{
public class EnemyManager
{
    #region variables

    [Inject]
    public BulletManager m_bulletManager { private get; set; }

    [Inject]
    public IEntityCache m_enemyCache { protected get; set; }

    [Inject]
    public IEffectManager m_effectManager { private get; set; }

    [Inject]
    public ISoundManager m_soundManager { private get; set; }

    [Inject]
    public VoltageItemManager m_voltageItemManager { private get; set; }

    [Inject]
    public Scoring m_scoring { private get; set; }

    [Inject]
    public IGameTime m_gameTime { private get; set; }

    #endregion
    #region methods
    public void EnemyDestroy(IDynamicEntity enemy)
    {
        enemy.Dead = true;
        PlayEnemyDestroySound(enemy);
        // The value is unboxed straight to int, so the property must hold an int.
        int numExplosions = (int)((enemy as Entity).GetPropertyByName("numExplosions") as IWritableValue).GetValue();
        // One explosion is shown on the entity itself; zero or fewer go to the loop below, which
        // then shows nothing.
        if (numExplosions == 1)
        {
            m_effectManager.CreateEffect("effect_enemy_destroy_medium", enemy as IDynamicEntity2D, 500.0f);
        }
        else
        {
            if (numExplosions > 10)
            {
                // Only more than ten explosions shake the camera, and the third argument grows by
                // 40 per explosion; for example, 12 explosions give 480.
                m_effectManager.CreateEffect("effect_camerashake", new Vector2(0,0), numExplosions * 40 );
            }

            float time = m_gameTime.GetLevelTime();
            const float timeIntervalMs = 50.0f;
            // Explosions are timed 50 ms apart from the current level time, for example three at
            // t, t+50 and t+100, each at a random point from the enemy's collision map.
            for (int i = 0; i < numExplosions; i++)
            {
                Vector2 pos = EnemyWrap.GetRandomPoint(enemy as IDynamicEntity2D);
                m_effectManager.CreateTimedEffect("effect_enemy_destroy_medium", pos, 500.0f, time);
                time += timeIntervalMs;
            }
        }
        m_voltageItemManager.DropVoltage(enemy as IDynamicEntity2D, ((enemy as IDynamicEntity2D) as ITransform2D).GetPosition());
        m_scoring.AddHit();
        m_scoring.AddScore(EnemyWrap.GetScore(enemy));
    }

    void PlayEnemyDestroySound(IDynamicEntity enemy)
    {
        string name = "sounds/enemy_destroy";
        // An optional destroySound string property replaces the default sound path.
        var sp = (enemy as Entity).GetPropertyByName("destroySound") as StringProperty;
        if (sp != null)
        {
            name = sp.Value;
        }
        m_soundManager.PlayEffect(name);
    }

    /* Similar to EnemyDestroy, but does not destroy the entity. */
    public void EnemyFromBatchDestroy(IDynamicEntity enemy, Vector2 position)
    {
        PlayEnemyDestroySound(enemy);
        m_effectManager.CreateEffect("effect_enemy_destroy_medium", position, 500.0f);
        m_voltageItemManager.DropVoltage(enemy as IDynamicEntity2D, position);
        m_scoring.AddHit();
        m_scoring.AddScore(EnemyWrap.GetScore(enemy));
    }
    #endregion

}
}
