/*
 * Static helpers that reach enemy data through named entity properties: lifeEnergy for health,
 * score for points, and the default animation visual, cast to EnemyVis, for random points on its
 * collision map.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;
using SyveRa;

namespace LorraDor
{
public static class EnemyWrap
{
    public static float GetLifeEnergy(IDynamicEntity dynob)
    {
        Entity entity = dynob as Entity;
        return ((entity).GetPropertyByName("lifeEnergy") as FloatProperty).Value;
    }

    public static bool ReduceLifeEnergyAndCheckZero(IDynamicEntity dynob, float energyDraw)
    {
        Entity entity = dynob as Entity;
        FloatProperty energyProperty = (entity).GetPropertyByName("lifeEnergy") as FloatProperty;
        float newLifeEnergy = energyProperty.Value - energyDraw;
        // Energy is clamped at zero, so the exact comparison holds; for example, 5 minus 8 stores
        // 0 and returns true.
        energyProperty.Value = Math.Max(0.0f, newLifeEnergy);
        return energyProperty.Value == 0.0f;
    }

    public static bool IsLifeEnergyZero(IDynamicEntity dynob)
    {
        Entity entity = dynob as Entity;
        FloatProperty energyProperty = (entity).GetPropertyByName("lifeEnergy") as FloatProperty;
        // An entity without a lifeEnergy float property counts as having no energy left.
        if (energyProperty == null)
        {
            return true;
        }
        else
        {
            return energyProperty.Value == 0.0f;
        }
    }

    public static int GetScore(IDynamicEntity enemy)
    {
        IntProperty score = (enemy as IPropertyContainer).GetPropertyByName("score") as IntProperty;
        // An enemy without a score property scores 0.
        if (score == null)
        {
            return 0;
        }
        return score.Value;
    }

    public static Vector2 GetRandomPoint(IDynamicEntity2D enemy)
    {
        // The default visual must be an EnemyVis with a collision map.
        EnemyVis animation = enemy.GetActiveAnimation().GetDefaultVis() as EnemyVis;

        return animation.GetRandomPoint();
    }
}
}
