/*
 * Makes a 2D entity follow a parent entity, found through the sequence named by its
 * parentSequenceGUID property. While attached, its own position is an offset that is rotated by
 * the parent's rotation and added to the parent's position, and its rotation is added to the
 * parent's. InitializeChild fills the parent and property fields that the other members read. The
 * world position is cached and recomputed on the first read after Update marks it dirty.
 */
using Microsoft.Xna.Framework;

namespace SyveRa
{
	public class ChildEntity2D : DynamicEntity2D
	{
		[Inject]
		public ISystemInfo m_systemInfo{ protected get; set; }
		
		IDynamicEntity2D m_parentEntity;
		StringProperty m_parentSequenceGUIDProp;
		BoolProperty m_independentProp;
		BoolProperty m_attachedProp;
		
		bool m_dirtyPosition;
		Vector2 m_position;

		public override Vector2 GetPosition ()
		{
			if (m_parentEntity != null && m_attachedProp.Value) {
				if (m_dirtyPosition) {
					Vector2 vec = base.GetPosition ();
					float ratio = m_systemInfo.GameScreenRatio ();
					// Y is scaled by 1/ratio before the rotation and restored afterwards, so the
					// offset is rotated in screen-ratio-corrected space rather than in raw
					// coordinates.
					Vector2 proportion = new Vector2 (1, 1 / ratio);
					vec *= proportion;
					
					float angle = m_parentEntity.GetRotation ();
					vec = Vector2.Transform (vec, Matrix.CreateRotationZ (angle));
					
					vec /= proportion;
					vec += m_parentEntity.GetPosition ();
					
					m_position = vec;
					m_dirtyPosition = false;
				}		
				
				return m_position;
			} else {
				return base.GetPosition ();
			}
		}

		public override float GetRotation ()
		{
			if (m_parentEntity != null && m_attachedProp.Value) {
				return m_parentEntity.GetRotation () + base.GetRotation ();
			} else {
				return base.GetRotation ();
			}
		}
	
		public override void Initialize ()
		{
			base.Initialize ();
		}

		public void InitializeChild (ISequenceManager sequenceManager)
		{
			m_parentSequenceGUIDProp = (StringProperty)GetPropertyByName ("parentSequenceGUID");
			m_independentProp = (BoolProperty)GetPropertyByName ("independent");
			m_attachedProp = (BoolProperty)GetPropertyByName ("attached");
		
			// The parent is set only when the GUID resolves to an entity sequence; otherwise the
			// child behaves as an unattached entity.
			if (m_parentSequenceGUIDProp != null && m_parentSequenceGUIDProp.Value != "") {
				ISequence seq = sequenceManager.GetSequenceByGuid (m_parentSequenceGUIDProp.Value);
				if (seq != null && seq is IEntitySequence) {
					m_parentEntity = (IDynamicEntity2D)(seq as IEntitySequence).GetEntity ();
				}
			}
		}

		public override void OnStart ()
		{	
			base.OnStart ();
		
			// This start check kills the child if its parent is already dead, whatever the
			// independent flag says.
			if (m_parentEntity != null && m_parentEntity.Dead) {
				Dead = true;
			}
		}

		public override void Update ()
		{
			m_dirtyPosition = true;
			
			base.Update ();
		
			// A child that is not independent dies with its parent on the first update after the
			// parent is dead.
			if (m_independentProp != null && 
				!m_independentProp.Value && 
				m_parentEntity != null && 
				m_parentEntity.Dead) {
				Dead = true;
			}
		}
	}
}
