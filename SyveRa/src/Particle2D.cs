/*
 * Models a single 2D particle that moves by per-step integration and stays Active until its
 * elapsed time reaches its lifetime. Initialize resets its motion and timing and gives it a random
 * starting rotation. Update advances it by dt seconds.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SyveRa
{
	public struct Particle2D
	{
		#region Properties
	
		Random m_rand;

		// in pixels
		public Vector2 Position;
		// in pixels / second
		public Vector2 Velocity;
		// in pixels / second / second
		public Vector2 Acceleration;
	
		string m_textureName;

		BlendState m_blendState;
	
		float lifetime;
		float timeSinceStart;
		float scale;
		float rotation;
		float rotationSpeed;

		public string TextureName
		{ 
			get { return m_textureName; } 
			set { m_textureName = value; } 
		}

		public BlendState BlendState
		{
			get { return m_blendState; }
			set { m_blendState = value; }
		}

		public float Lifetime
		{
			get { return lifetime; }
			set { lifetime = value; }
		}
	
		public float TimeSinceStart
		{
		    get { return timeSinceStart; } 
			set { timeSinceStart = value; } 
		}

		public float Scale 
		{
			get { return scale; } 
			set { scale = value; } 
		}

		public float Rotation
		{
			get { return rotation; } 
			set { rotation = value; }
		}

		public float RotationSpeed
		{
			get { return rotationSpeed; } 
			set { rotationSpeed = value; }
		}

		public bool Active
		{
			// A lifetime of zero or less makes the particle inactive from the start.
			get { return TimeSinceStart < Lifetime; }
		}

		#endregion

		public void Initialize (Vector2 position, Vector2 velocity, Vector2 acceleration, float lifetime, float scale, float rotationSpeed)
		{
			m_rand = new Random ();
			
			Position = position;
			Velocity = velocity;
			Acceleration = acceleration;
		
			Lifetime = lifetime;
			Scale = scale;	
			RotationSpeed = rotationSpeed;
		
			// reset the time
			TimeSinceStart = 0;
			Rotation = m_rand.Between (0, (float)Math.PI * 2);
		}

		public void Update (float dt)
		{
			// Velocity is updated before position, so the new velocity already moves the particle
			// in this step. With acceleration 10, velocity 0 and dt 0.1, velocity becomes 1 and
			// position moves 0.1.
			Velocity += Acceleration * dt;
			Position += Velocity * dt;
		
			Rotation += RotationSpeed * dt;
		
			// Time accumulates, so Active turns false after the step in which TimeSinceStart
			// reaches Lifetime.
			TimeSinceStart += dt;
		}
	}
}
