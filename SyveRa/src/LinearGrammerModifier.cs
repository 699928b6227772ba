/*
 * Produces a value in [0, 1] that wanders up and down with three speeds. The descriptor holds the
 * step sizes and the probabilities of switching between speed states. Update draws one random
 * number per call, moves the value by the current state's step scaled by elapsed time, then picks
 * the next state from cumulative thresholds. Clone gets a fresh instance through the kernel and
 * carries the descriptor and walk state over to it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace SyveRa
{
	public class LinearGrammerModifierDesc
	{
 
    public float stepSizeSlow;
    public float stepSizeNormal;
    public float stepSizeFast;

    public float slow2slow;
    public float slow2normal;
    public float slow2turn;

    public float normal2slow;
    public float normal2normal;
    public float normal2fast;

    public float fast2normal;
    public float fast2fast;

    /// <summary>
    /// Each row of defaults sums to 1.0: slow is 0.2 + 0.6 + 0.2, normal is 0.2 + 0.7 + 0.1, and
    /// fast is 0.2 + 0.8.
    /// </summary>
    public void InitDefault()
      {
        stepSizeSlow = 0.003f;
        stepSizeNormal = 0.006f;
        stepSizeFast = 0.009f;
        slow2slow = 0.2f;
        slow2normal = 0.6f;
        slow2turn = 0.2f;
        normal2slow = 0.2f;
        normal2normal = 0.7f;
        normal2fast = 0.1f;
        fast2normal = 0.2f;
        fast2fast = 0.8f;
      }

    /// <summary>
    /// Only recognised attribute names are applied, and any field not present keeps its earlier
    /// value, so call InitDefault first for a full set. The invariant culture makes "0.5" parse the
    /// same in every locale, and a malformed number makes float.Parse throw.
    /// </summary>
    public void SetupFromXml(XElement node)
      {
        NumberFormatInfo provider = CultureInfo.InvariantCulture.NumberFormat;

        IEnumerable<XAttribute> list = node.Attributes();

        foreach (var xAttribute in list)
        {
          switch (xAttribute.Name.ToString())
          {
            case "stepSizeSlow":
              this.stepSizeSlow = float.Parse(xAttribute.Value, provider);
              break;
            case "stepSizeNormal":
              this.stepSizeNormal = float.Parse(xAttribute.Value, provider);
              break;
            case "stepSizeFast":
              this.stepSizeFast = float.Parse(xAttribute.Value, provider);
              break;
            case "slow2slow":
              this.slow2slow = float.Parse(xAttribute.Value, provider);
              break;
            case "slow2normal":
              this.slow2normal = float.Parse(xAttribute.Value, provider);
              break;
            case "slow2turn":
              this.slow2turn = float.Parse(xAttribute.Value, provider);
              break;
            case "normal2slow":
              this.normal2slow = float.Parse(xAttribute.Value, provider);
              break;
            case "normal2normal":
              this.normal2normal = float.Parse(xAttribute.Value, provider);
              break;
            case "normal2fast":
              this.normal2fast = float.Parse(xAttribute.Value, provider);
              break;
            case "fast2normal":
              this.fast2normal = float.Parse(xAttribute.Value, provider);
              break;
            case "fast2fast":
              this.fast2fast = float.Parse(xAttribute.Value, provider);
              break;
          }
        }

      }
 
	}





	public class LinearGrammerModifier : Modifier
	{
    /// <summary>
    /// Static, so all instances draw from one shared generator.
    /// </summary>
    private static Random m_randomGenerator = new Random();

	  [Inject]
		public NinjectKernelWrapper m_kernelWrapper { protected get; set; }

		public LinearGrammerModifier()
      {
        m_CurrentValue = 0.5f;
        m_SpeedState = SpeedState.slow;
        m_Direction = 1;

      }

		public override IModifier Clone()
		{
			// SetRandomParameter resets the state to slow and the direction to 1, so the current
			// state is copied after it. The descriptor object is shared with the clone, not
			// duplicated, and m_lastTime is not carried over.
			LinearGrammerModifier clone = (LinearGrammerModifier)m_kernelWrapper.GetKernel().GetNamed<IModifier>("LinearGrammerModifier");
			clone.SetRandomParameter(m_LgModParameter);
      clone.m_CurrentValue = CurrentValue;
      clone.m_SpeedState = SpeedState;
      clone.Direction = Direction;

			return clone;
		}


		public LinearGrammerModifierDesc LgModParameter
    {
      get { return m_LgModParameter; }
      set { m_LgModParameter = value; }
    }
    protected LinearGrammerModifierDesc m_LgModParameter = new LinearGrammerModifierDesc();


    public void SetRandomParameter(LinearGrammerModifierDesc lgModPar)
    {
      m_LgModParameter = lgModPar;
      m_SpeedState = SpeedState.slow;
      m_Direction = 1;
    }

	  public float CurrentValue
    {
      get { return m_CurrentValue; }
      set { m_CurrentValue = value; }
    }
    private float m_CurrentValue = 0.5f;
    

    public void Update(float gameTime)
    {
      
      // gameTime is an absolute time, so the previous value is kept to get the step. Gaps over 500
      // count as zero, so a first call or a long pause causes no jump.
      float dt = gameTime - m_lastTime;
      m_lastTime = gameTime;
     
      if (dt > 500.0f) 
        dt = 0.0f;


      // Normalises to frames of about 16.67 units. For example, dt = 33.3 gives t ≈ 2, so a slow
      // step with defaults moves 0.003 × 2 = 0.006, times GlobalSpeed.
      float t = dt / 16.6666f;




      float prob = m_randomGenerator.NextFloat();

      switch (m_SpeedState)
      {
        case SpeedState.slow:
          m_CurrentValue += m_Direction * m_LgModParameter.stepSizeSlow * m_globalSpeed *t;
          // The thresholds are cumulative. With defaults, prob below 0.2 stays slow, 0.2–0.8 moves
          // to normal, and anything above reverses direction while staying slow.
          if (prob < m_LgModParameter.slow2slow)
          {

          }
          else if (prob < m_LgModParameter.slow2slow + m_LgModParameter.slow2normal)
          {
            m_SpeedState = SpeedState.normal;
          }
          else 
          {
            m_Direction *= -1;
          }
          break;

        case SpeedState.normal:
          m_CurrentValue += m_Direction * m_LgModParameter.stepSizeNormal * m_globalSpeed * t;
          // With defaults, prob below 0.2 drops to slow, 0.2–0.9 stays normal, and above 0.9 moves
          // to fast.
          if (prob < m_LgModParameter.normal2slow)
          {
            m_SpeedState = SpeedState.slow;
          }
          else if (prob < m_LgModParameter.normal2slow + m_LgModParameter.normal2normal)
          {
            
          }
          else 
          {
            m_SpeedState = SpeedState.fast;
          }
          
          break;
        case SpeedState.fast:
          m_CurrentValue += m_Direction * m_LgModParameter.stepSizeFast * m_globalSpeed * t;
          // Fast only ever leaves to normal, which with defaults happens when prob is below 0.2.
          if (prob < m_LgModParameter.fast2normal)
          {
            m_SpeedState = SpeedState.normal;
          }
          else 
          {
          }

          
          break;

        default: break;
      }

      // Crossing either bound clamps the value and reverses direction, so the value bounces. For
      // example, 0.998 + 0.006 becomes 1.0 and then heads down.
      if (m_CurrentValue < 0.0f)
      {
        m_CurrentValue = 0.0f;
        m_Direction *= -1;
      }
      if (m_CurrentValue > 1.0f)
      {
        m_CurrentValue = 1.0f;
        m_Direction *= -1;
      }
    }

    public float GetValue()
    {
      return m_CurrentValue;
    }

    public SpeedState SpeedState
    {
      get { return m_SpeedState; }
      set { m_SpeedState = value; }
    }
    private SpeedState m_SpeedState;

    public float Direction
    {
      get { return m_Direction; }
      set { m_Direction = value; }
    }
    private float m_Direction = 1.0f;


	  private float m_lastTime;

		public float GlobalSpeed
		{
			get { return m_globalSpeed; }
			set { m_globalSpeed = value; }
		}

		protected float m_globalSpeed = 1.0f;
	}
}
