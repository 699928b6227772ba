/*
 * Keeps, for each registered property name, a list of entities whose boolean property of that name
 * is true and whose transformed bounding box overlaps the horizontal range 0 to 1. Update rebuilds
 * these lists from the sequence manager's active sequences and walks group sequences recursively,
 * so nested entity sequences are included. CheckCollision then tests a point against one list.
 * RegisterCollideProp must have been called for a name before CheckCollision uses it, because the
 * dictionary indexer throws on an unknown key. Update should run before checks so the lists match
 * the current frame.
 */
using System.Collections.Generic;
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
    public class CollisionSpriteManager
    {
        [Inject]
        public ISequenceManager m_sequenceManager { private get; set; }
        [Inject]
        public Player m_player { private get; set; }

        // string property BoolProperty
        Dictionary<string, List<IDynamicEntity2D>> m_collideSequences = new Dictionary<string, List<IDynamicEntity2D>>();

        /// <summary>
        /// Registering a name that already exists replaces its list with an empty one.
        /// </summary>
        public void RegisterCollideProp(string collideProp)
        {
            m_collideSequences[collideProp] = new List<IDynamicEntity2D>(128);
        }

        public void Update()
        {
            // The lists are cleared rather than recreated, so every registered key stays in place
            // and its storage is reused each frame.
            foreach (List<IDynamicEntity2D> sequences in m_collideSequences.Values)
            {
                sequences.Clear();
            }
            AddCollideSequences(m_sequenceManager.ActiveSequences);
        }

        private void AddCollideSequences(List<ISequence> sequences)
        {
            foreach (ISequence sequence in sequences)
            {
                if (sequence is GroupSequence)
                {
                    AddCollideSequences((sequence as GroupSequence).ActiveSequences);
                }
                else if (sequence is IEntitySequence)
                {
                    IEntitySequence entitySequence = sequence as IEntitySequence;
                    // The cast requires every entity sequence to yield an IDynamicEntity2D; any
                    // other entity type throws InvalidCastException.
                    IDynamicEntity2D entity = (IDynamicEntity2D)entitySequence.GetEntity();

                    BoolProperty boolProp = null;
                    // An entity with several registered properties set to true is added to each
                    // matching list.
                    foreach (string prop in m_collideSequences.Keys)
                    {
                        // A property found under this name must be a BoolProperty or the cast
                        // throws; a null result is skipped by the check below.
                        boolProp = (BoolProperty)entity.GetPropertyByName(prop);
                        if (boolProp != null && boolProp.Value)
                        {
                            AABBox2D box =  entity.GetActiveAnimation().GetTransformedBBox();
                            // Only boxes that reach into X between 0 and 1, both ends exclusive,
                            // are kept. A box spanning -0.2 to 0.1 passes, while one spanning 1.0
                            // to 1.3 fails because its MinVector.X is not below 1.
                            if (box.MaxVector.X > 0f && box.MinVector.X < 1f)
                            {
                                m_collideSequences[prop].Add(entity);
                            }
                        }
                    }
                }
            }
        }

        public bool CheckCollision(Vector2 position, string collideProp)
        {
            // The loop returns on the first entity whose box contains the point. For an EnemyVis
            // hit, the per-pixel result is final even if a later entity in the list would also
            // contain the point.
            foreach (IDynamicEntity2D entity in m_collideSequences[collideProp])
            {
                AABBox2D box = entity.GetActiveAnimation().GetTransformedBBox();
                if (Collision.IntersectAABBoxPoint(box, position))
                {
                    // Enemy class does not have  hit detection, so when we intersect the enemy we need to do a per pixel check aswell
                    if (entity.GetActiveAnimation().GetDefaultVis() is EnemyVis)
                    {
                        EnemyVis vis = entity.GetActiveAnimation().GetDefaultVis() as EnemyVis;
                        return vis.IntersectPoint(position);
                    }

                    return true;
                }
            }
            // Also the result for an empty list.
            return false;
        }
    }
}
