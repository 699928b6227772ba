/*
 * Tracks whether the player fires the default or voltage laser and where the beam's top lies, and
 * drives the matching child animations of the player's animation. LaserCollision calls
 * LimitLaserToYPosition or SetFullLaserLength each frame. That call updates m_limitY, passes the
 * resulting length to the mode's LaserVis, and places or hides the laser-top animation. The corner
 * getters span the beam from that top down to the player, centred on the player's X.
 */
using System;
using SyveRa;
using Microsoft.Xna.Framework;

namespace LorraDor
{
	public class LaserWrapper
	{
		[InjectAttribute]public ISystemInfo m_systemInfo { private get; set; }
		[InjectAttribute]public Player m_player { private get; set; }
		[InjectAttribute]public IGameTime m_gameTime { private get; set; }
		
		private LaserMode m_laserMode;
		
		/// <summary>
		/// Beam top Y; 0 means full length.
		/// </summary>
		private float m_limitY;

		public Vector2 GetLaserTop()
		{	
			return new Vector2(m_player.GetPosition().X,m_limitY);
		}

		public Vector2 GetLaserTopLeft()
		{
			float laserWidth = GetLaserWidth();

			return new Vector2( m_player.GetPosition().X - laserWidth / 2f, m_limitY);
		}

		public Vector2 GetLaserBottomRight()
		{
			float laserWidth = GetLaserWidth();

			return new Vector2( m_player.GetPosition().X + laserWidth / 2f, (m_player.GetPosition().Y));
		}

		/// <summary>
		/// Lowering the limit lengthens the beam by at most elapsed / 400 per call, e.g. 0.05 for
		/// elapsed 20, while raising it is immediate; Math.Max lands exactly on the target so the
		/// zero test below can pass.
		/// </summary>
		public void LimitLaserToYPosition(float limitY)
		{
			float shortenenSpeed = (m_gameTime.GetFrameElapsedTime()) / 400.0f;
			float diffY = limitY - m_limitY;

			if(diffY < 0)
				m_limitY += Math.Max(-shortenenSpeed, diffY);
			else
				m_limitY = limitY;

			IAnimation laserAnim = GetLaserAnimation();

			float laserY = laserAnim.GetPosition().Y;
			float currentLength = laserY - m_limitY;

			if (m_laserMode == LaserMode.Default)
				((LaserVis)laserAnim.GetSpriteVisByName("laserVis1")).SetLaserLength(currentLength);
			else
				((LaserVis)laserAnim.GetSpriteVisByName("laserVisVoltage")).SetLaserLength(currentLength);
			
			// The top animation is offset by -(player Y - limit) from the player and is hidden
			// only once the limit reaches exactly 0.
			if (m_limitY != 0)
			{
				GetLaserTopAnimation().Active = true;

				float laserTopY = m_player.GetPosition().Y - m_limitY;

				Vector2Property laserTopOffsetProp = GetLaserTopAnimation().PositionProp;
				laserTopOffsetProp.Value = new Vector2(laserTopOffsetProp.Value.X, -laserTopY);
			}
			else
			{
				GetLaserTopAnimation().Active = false;
			}
		}

		public void SetFullLaserLength()
		{
			LimitLaserToYPosition(0);
		}

		public float GetLaserWidth()
		{
			if(m_laserMode == LaserMode.Default)
			{
				LaserVis laserVis = (LaserVis) GetLaserAnimation().GetSpriteVisByName("laserVis1");
				float laserWidth = laserVis.ScreenTargetSize.X * GetLaserAnimation().ScaleProp.Value.X;
				return laserWidth;
			}

			// Voltage mode uses a fixed width.
			return 0.4f;
		}

		enum LaserMode
		{
			Default, Voltage
		}
		
		public void DisableLaser()
		{
		}
		
		public void SetShootLaser()
		{
			m_laserMode = LaserMode.Default;
			m_player.SetDefaultAnimation();
		}
		
		public void SetVoltageLaser()
		{
			m_laserMode = LaserMode.Voltage;
			m_player.SetVoltageAnimation();
		}

		/// <summary>
		/// Lookups take a named child of the player's animation for the current mode, so switching
		/// mode switches which LaserVis and top animation are driven.
		/// </summary>
		public IAnimation GetLaserAnimation()
		{
			if(m_laserMode == LaserMode.Default)
				return m_player.GetDefaultAnimation().GetAnimationByName("laser");
			else
				return m_player.GetVoltageAnimation().GetAnimationByName("voltagelaser");
		}

		public IAnimation GetLaserTopAnimation()
		{
			if(m_laserMode == LaserMode.Default)
				return m_player.GetDefaultAnimation().GetAnimationByName("laserTop");
			else
				return m_player.GetVoltageAnimation().GetAnimationByName("laserTopVoltage");
		}

		public IAnimation GetVoltageLaserTopAnimation()
		{
			return m_player.GetVoltageAnimation().GetAnimationByName("laserTopVoltage");
		}
	}
}
