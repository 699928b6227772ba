/*
 * Moves an entity in a straight line from where it stood at start. Position is computed from
 * elapsed level time rather than by adding per-frame steps. Initialize looks up speed, position
 * and direction on the owner, plus the global playfield bounds. OnStart records the start time and
 * position, and Update recomputes the position and marks the entity dead once it leaves the
 * playfield.
 */
using Microsoft.Xna.Framework;

namespace SyveRa
{
	public class PhysicMovement : Modifier
	{
		float m_startTime;
		FloatProperty m_speed;

		Vector2 m_startPosition;
		Vector2Property m_position;
		Vector2Property m_direction;

		Vector2Property m_playfieldMaxProp;
		Vector2Property m_playfieldMinProp;
		 

		[Inject]
		public IGlobalProperties m_globalProperties { protected get; set; }
		
    	[Inject]
    	public IGameTime m_gameTime { protected get; set; }
		
		[Inject]
		public NinjectKernelWrapper m_kernelWrapper { protected get; set; }

		public override void OnStart()
		{
			base.OnStart();
			m_startTime = m_gameTime.GetLevelTime();
			m_startPosition = m_position.Value;
		}

		public override void Update()
		{
			var currentTime = m_gameTime.GetLevelTime();
			var elapsedTime = currentTime - m_startTime;

			// Example: start (0,0), speed 2, direction (1,0) and 3 s elapsed give (6,0). Direction
			// is not normalized, so its length scales the speed.
			m_position.Value = m_startPosition + (float) (elapsedTime * m_speed.Value) * m_direction.Value;
			
			if(m_playfieldMaxProp  != null && m_playfieldMinProp != null)
		    {
		        // The check is skipped if either bound is missing. The max Y test subtracts 0.05,
		        // so an entity may exceed playfieldMax.Y by up to 0.05 before it is killed.
		        if( m_position.Value.X < m_playfieldMinProp.Value.X || 
		            m_position.Value.X > m_playfieldMaxProp.Value.X || 
		            m_position.Value.Y < m_playfieldMinProp.Value.Y || 
		            m_position.Value.Y - 0.05f > m_playfieldMaxProp.Value.Y) 
		        {
					m_dynob.Dead = true;
				}
			}
		}

		public override IModifier Clone()
		{
			var modifier = m_kernelWrapper.GetKernel().GetNamed<IModifier>("PhysicMovement");
			return modifier;
		}

		public override void Initialize()
		{
			base.Initialize();
			
			m_speed = (FloatProperty) m_parent.GetPropertyByName("speed");
			m_position = (Vector2Property) m_parent.GetPropertyByName("position");
			m_direction = (Vector2Property) m_parent.GetPropertyByName("direction");
			
			m_playfieldMaxProp = (Vector2Property) m_globalProperties.GetPropertyByName("playfieldMax");    
			m_playfieldMinProp = (Vector2Property) m_globalProperties.GetPropertyByName("playfieldMin");
		}
	}
}
