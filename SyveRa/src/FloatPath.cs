/*
 * Drives one float property of the parent object along a single curve over level time.
 * AddParameter sets the property name, the repeat and linear flags and the position keys.
 * Initialize then looks the property up on the parent and builds the spline data. OnStart records
 * the level time, and each Update evaluates the curve at the time elapsed since then and writes
 * the result into the property. The key-editing and query methods work on the same CurveData, with
 * a key's X as its time and Y as its value.
 */
using System;
using System.Linq;
using Ninject;

namespace SyveRa
{
    public class FloatPath : Modifier,IPathModifier
    {
        /// <summary>
        /// Level time recorded by OnStart; Update subtracts it so the curve plays from its
        /// beginning each time the modifier starts.
        /// </summary>
        float m_startTime = 0.0f;
        FloatProperty m_targetProperty;

        CurveData m_path;

        float m_runningTime = 0;

        bool m_repeat = false;

        [Inject]
        public IGameTime m_gameTime { protected get; set; }
         

        public CurveData Path { get { return m_path; } set { m_path = value; } }

        [Inject]
        public NinjectKernelWrapper m_kernelWrapper { protected get; set; }

        protected string m_propName = null;

        bool m_linear = false;

        /// <summary>
        /// Set at the end of Initialize; AddParameter reads it to decide whether a position key is
        /// appended raw or inserted through the curve.
        /// </summary>
        bool m_initialized = false;

        public string PropertyName { get { return m_propName; } }

        public FloatPath()
        {
            m_path = new CurveData();
            m_path.PreInfinity = Infinity.Cycle;
            m_path.PostInfinity = Infinity.Cycle;
            m_repeat = true;
            m_linear = true;
        }

        public override IModifier Clone()
        {
            // A fresh instance comes from the kernel by name so its injections are filled. The
            // target property and start time are not copied, so the clone needs its own Initialize
            // and OnStart before Update.
            FloatPath clone = (FloatPath)m_kernelWrapper.GetKernel().GetNamed<IModifier>("FloatPath");
            clone.m_path = m_path.Clone();
            clone.m_repeat = m_repeat;
            clone.m_propName = m_propName;
            clone.m_linear = m_linear;
            return clone;
        }

        public int GetNumOfCurves()
        {
            return 1;
        }

        /// <summary>
        /// The elapsed time is divided by 1000 before evaluation, so 2500 evaluates the curve at
        /// 2.5. IsLinear is re-applied on every call, so a changed Linear parameter takes effect at
        /// once.
        /// </summary>
        public void Update(float time)
        {
            m_path.IsLinear = m_linear;

            m_runningTime = time / 1000.0f;

            m_targetProperty.Value = m_path.EvaluateAtTime(m_runningTime);
        }

        public override void Update()
        {
            Update(m_gameTime.GetLevelTime() - m_startTime);
        }

        public override void Initialize()
        {
            base.Initialize();
            m_targetProperty = (FloatProperty)m_parent.GetPropertyByName(m_propName);
            ComputeTangents();
            m_initialized = true;
        }

        public override void Reset()
        {
            base.Reset();

            m_runningTime = 0.0f;
        }

        public override void OnStart()
        {
            m_runningTime = 0.0f;
            m_startTime = m_gameTime.GetLevelTime();

        }

        public override void AddParameter(InstanceParameter parameter)
        {
            switch (parameter.name)
            {
                case "PropertyName":
                    m_propName = (string)parameter.value;
                    break;

                case "Active":
                    Active = (bool)parameter.value;
                    AddInitialParameter(parameter);
                    break;

                case "Repeat":
                    m_repeat = (bool)parameter.value;
                    // One flag sets both ends of the curve: true sets both to Cycle, false sets
                    // both to Constant.
                    m_path.PreInfinity = m_path.PostInfinity = m_repeat ? Infinity.Cycle : Infinity.Constant;
                    AddInitialParameter(parameter);
                    break;

                case "Linear":
                    m_linear = (bool)parameter.value;
                    AddInitialParameter(parameter);
                    break;
                
                // Before Initialize, keys are appended as BezierKeys in arrival order; once
                // initialized, they go through InsertKey on the live curve.
                case "PositionKey":
                    {
                        Microsoft.Xna.Framework.Vector2 value = (Microsoft.Xna.Framework.Vector2)parameter.value;
                        if (m_initialized)
                        {
                            m_path.InsertKey(value.X, value.Y);
                        }
                        else
                        {
                            BezierKey key = new BezierKey();
                            key.key = new Microsoft.Xna.Framework.Vector2(value.X, value.Y);
                            m_path.KeyList.Add(key);
                        }
                    }
                    break;
                
                default:
                    break;
            }
        }

        public void InsertKey(IPathKey pathKey)
        {
            m_path.InsertKey(pathKey.Time, pathKey.GetValue(0));
        }

        public void DeleteKey(IPathKey pathKey)
        {
            m_path.RemoveKeyAt(pathKey.Index);
        }

        public void UpdateKey(IPathKey pathKey)
        {
            m_path.UpdateKeyAt(pathKey.Index, pathKey.Time, pathKey.GetValue(0));
        }

        public void ComputeTangents()
        {
            m_path.UpdateSplineData();
        }

        /// <summary>
        /// Only curve 0 exists, matching GetNumOfCurves; any other curve number throws.
        /// </summary>
        public float GetValue(int curveNumber, int keyIndex)
        {
            if (curveNumber == 0)
            {
                return m_path.KeyList[keyIndex].key.Y;
            }
            throw new Exception("FloatPath: wrong curve index");
        }

        public float GetTime(int curveNumber, int keyIndex)
        {
            if (curveNumber == 0)
            {
                return m_path.KeyList[keyIndex].key.X;
            }
            throw new Exception("FloatPath: wrong curve index");
        }

        public int GetNumOfKeys()
        {
            return m_path.KeyList.Count;
        }

        /// <summary>
        /// Uses the curve's own time directly, with no division by 1000 and no write to the
        /// property.
        /// </summary>
        public float EvaluatePosition(float time)
        {
            return m_path.EvaluateAtTime(time);
        }

    }
}
