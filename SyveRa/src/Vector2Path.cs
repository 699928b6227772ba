/*
 * Animates a Vector2 property of the parent, "position" by default, along a path made of two
 * time-keyed curves, one for X and one for Y. Keys arrive through AddParameter before Initialize,
 * which resolves the target property and computes spline tangents. OnStart records the level time,
 * and each Update evaluates the curves at the elapsed seconds and writes the result. The
 * key-editing methods act on both curves with the same index, so both change together.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace SyveRa
{
	public class Vector2Path : Modifier, IPathModifier
	{
		public Vector2 Offset
		{
			get { return m_offset; }
			set { m_offset = value; }
		}

		public bool Mirror
		{
			get { return m_mirror; }
			set { m_mirror = value; }
		}

		public CurveData XPath
		{
			get { return m_pathX; }
			set { m_pathX = value; }
		}

		public CurveData YPath
		{
			get { return m_pathY; }
			set { m_pathY = value; }
		}

		public string PropertyName
		{
			get { return m_propName; }
		}

		public Vector2Path()
		{
			// Both ends of each curve cycle, so a repeating path loops past its last key.
			m_pathX.PreInfinity = Infinity.Cycle;
			m_pathX.PostInfinity = Infinity.Cycle;

			m_pathY.PreInfinity = Infinity.Cycle;
			m_pathY.PostInfinity = Infinity.Cycle;

			m_repeat = true;
			m_propName = "position";
		}

		[Inject]
		public IGameTime m_gameTime { protected get; set; }

		[Inject]
		public NinjectKernelWrapper m_kernelWrapper { protected get; set; }

		[Inject]
		public ILogger m_logger { private get; set; }

		public override void Initialize()
		{
			base.Initialize();

			m_targetProperty = (Vector2Property)m_parent.GetPropertyByName(m_propName);

			// IMPORTANT: we must update spline data to correctly (Hermite) approximate set of keys
			ComputeTangents();

			m_isInitialize = true;
		}

		public override IModifier Clone()
		{
			// Only the two curves and the repeat flag are carried over to the new instance.
			Vector2Path clone = (Vector2Path)m_kernelWrapper.GetKernel().GetNamed<IModifier>("Vector2Path");
			clone.m_pathX = m_pathX.Clone();
			clone.m_pathY = m_pathY.Clone();
			clone.m_repeat = m_repeat;

			return clone;
		}

		public int GetNumOfCurves()
		{
			return 2;
		}

		public void Update(float time)
		{
			m_pathX.IsLinear = m_linear;
			m_pathY.IsLinear = m_linear;

			// The incoming time is divided by 1000, so curve key times are read as seconds.
			m_runningTime = time / 1000.0f;

			m_targetProperty.Value = EvaluatePosition(m_runningTime);
		}

		public override void Update()
		{
			Update(m_gameTime.GetLevelTime() - m_startTime);
		}

		public Vector2 EvaluatePosition(float time)
		{
			// X and Y are independent. So, just evaluating seprate curvers
			Vector2 result = new Vector2(m_pathX.EvaluateAtTime(time), m_pathY.EvaluateAtTime(time));
			// The offset is added before mirroring, so it is mirrored too. For example, a curve X
			// of 0.2 with an offset of 0.1 becomes 0.7 when Mirror is set.
			result += m_offset;

			if (m_mirror)
			{
				result.X = 1.0f - result.X;
			}

			return result;
		}

		public override void Reset()
		{
			base.Reset();

			m_runningTime = 0.0f;
		}

		public override void AddParameter(InstanceParameter parameter)
		{
			switch (parameter.name)
			{
				case "PropertyName":
					m_propName = (string) parameter.value;
					break;
				case "Active":
					this.Active = (bool) parameter.value;
					AddInitialParameter(parameter);
					break;
				case "Repeat":
					m_repeat = (bool) parameter.value;
					// True cycles the curves past both ends; false holds the end values.
					m_pathX.PreInfinity = m_pathX.PostInfinity = m_pathY.PreInfinity = m_pathY.PostInfinity = m_repeat ? Infinity.Cycle : Infinity.Constant;
					AddInitialParameter(parameter);
					break;
				case "Linear":
					m_linear = (bool) parameter.value;
					AddInitialParameter(parameter);
					break;
				case "Mirror":
					m_mirror = (bool) parameter.value;
					break;
				case "Offset":
					m_offset = (Vector2) parameter.value;
					break;
				case "PositionKey":
					// The key packs time in X, the X coordinate in Y and the Y coordinate in Z.
					// Before Initialize, keys are appended raw and get their tangents later from
					// ComputeTangents; afterwards they go through InsertKey.
					Vector3 key = (Vector3)parameter.value;
					{

						if (!m_isInitialize)
						{
							BezierKey bKey = new BezierKey();
							//needed for InitialKeysMap

							bKey.key = new Vector2(key.X, key.Y);
							m_pathX.KeyList.Add(bKey);

							bKey = new BezierKey();
							bKey.key = new Vector2(key.X, key.Z);

							m_pathY.KeyList.Add(bKey);
						}
						else
						{
							m_pathX.InsertKey(key.X, key.Y);

							m_pathY.InsertKey(key.X, key.Z);
						}

					}

					break;

			}
		}

		public void InsertKey(IPathKey pathKey)
		{
			// X and Y value
			m_pathX.InsertKey(pathKey.Time, pathKey.GetValue(0));
			m_pathY.InsertKey(pathKey.Time, pathKey.GetValue(1));
		}

		public void DeleteKey(IPathKey pathKey)
		{
			m_pathX.RemoveKeyAt(pathKey.Index);
			m_pathY.RemoveKeyAt(pathKey.Index);
		}

		public void UpdateKey(IPathKey pathKey)
		{
			m_pathX.UpdateKeyAt(pathKey.Index, pathKey.Time, pathKey.GetValue(0));
			m_pathY.UpdateKeyAt(pathKey.Index, pathKey.Time, pathKey.GetValue(1));
		}

		public void ComputeTangents()
		{
			m_pathX.UpdateSplineData();
			m_pathY.UpdateSplineData();
		}

		public float GetValue(int curveNumber, int keyIndex)
		{
			if (curveNumber == 0)
			{
				return m_pathX.KeyList[keyIndex].key.Y;
			}
			if (curveNumber == 1)
			{
				return m_pathY.KeyList[keyIndex].key.Y;
			}

			// Curve 0 is X and curve 1 is Y; any other index throws. Each key holds its time in
			// key.X and its value in key.Y.
			throw new System.Exception("Vector2Path: wrong curve index");
		}

		public float GetTime(int curveNumber, int keyIndex)
		{
			if (curveNumber == 0)
			{
				return m_pathX.KeyList[keyIndex].key.X;
			}
			if (curveNumber == 1)
			{
				return m_pathY.KeyList[keyIndex].key.X;
			}

			throw new System.Exception("Vector2Path: wrong curve index");
		}

		public int GetNumOfKeys()
		{
			// Counts only the X curve, relying on both curves holding the same number of keys.
			return m_pathX.KeyList.Count;
		}

		public override void OnStart()
		{
			m_runningTime = 0.0f;
			// Sets the zero point that the parameterless Update subtracts from level time.
			m_startTime = m_gameTime.GetLevelTime();
		}

		//Animation:
		protected string m_propName;
		bool m_isInitialize = false;

		CurveData m_pathX = new CurveData();
		CurveData m_pathY = new CurveData();

		float m_startTime;
		Vector2 m_offset;

		bool m_mirror;
		Vector2Property m_targetProperty;

		float m_runningTime;
		bool m_repeat;

		bool m_linear;
	}
}
