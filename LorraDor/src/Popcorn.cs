/*
 * Defines plain data for popcorn enemies and their bullets: the enemy kinds, the phases of the
 * Rain kind, and mutable per-bullet and per-enemy records that each carry a Dead flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SyveRa;

namespace LorraDor
{
	public enum PopcornEnemyType {
		Rain,
		Kamikaze,
	}

	public enum RainState {
		Down,
		Bustle,
		Away
	}

	public struct PopcornBulletStruct
	{
		public Vector2 Position;
		public Vector2 MoveDirection;
		public float CreationTime;
		public float Speed;
		public bool Dead;
	}

	/// <summary>
	/// RainState and TargetPosition are stored alongside EnemyType in every record, whatever the
	/// enemy kind.
	/// </summary>
	public struct PopcornEnemyStruct
	{
		public float CreationTime;
		public Vector2 CreationPosition;
		public Vector2 Position;
		public float Angle;
		public Vector2 MoveDirection;
		public float Speed;
		public bool Dead;
		public PopcornEnemyType EnemyType;
		public RainState RainState;
		
		public Vector2 TargetPosition;
		public float CreateBulletTime;
	}
}
