/*
 * Computes 2D positions for bullets from closed-form trigonometric formulas of three shared
 * inputs: a bullet index, a group size and a time value. One dictionary holds a table of named
 * formulas. Initialize fills it with the set matching the current level's file name, and
 * InitializeRunner fills it with another fixed set; each filling method clears the table before
 * registering its lambdas. Callers then write id, count and t on the instance, plus the difficulty
 * factor for some runner formulas, and call Evaluate with a key. Evaluate runs the matching lambda
 * against whatever those fields hold at that moment.
 */
using System;
using System.Collections.Generic;
using SyveRa;
using Microsoft.Xna.Framework.Graphics;
namespace LorraDor
{
	/// <summary>
	/// Holds one active formula table at a time. The public id, count and t fields act as the
	/// argument slots for whichever formula Evaluate runs, so the caller must set all three before
	/// each Evaluate call, and one instance can only work on one bullet's inputs at a time.
	/// </summary>
	public class BulletFormulaReleaseEvaluator
	{
		/// <summary>
		/// Assigned from outside through the injection attribute. Only this class and its
		/// subclasses can read it back, because the getter is protected.
		/// </summary>
		[Inject]
		public IGameTime m_gameTime
		{
			protected get;
			set;
		}

		/// <summary>
		/// Supplies LevelFilename, which Initialize reduces to a bare file name to choose the
		/// formula set. It must be assigned before Initialize runs; otherwise reading the property
		/// throws a NullReferenceException.
		/// </summary>
		[Inject]
		public LevelState m_levelState
		{
			protected get;
			set;
		}
		
		/// <summary>
		/// Assigned from outside like the other injected members, but with a private getter, so not
		/// even subclasses can read it.
		/// </summary>
		[Inject]
		public RunnerParameterProxy m_parameter
		{
			private get;
			set;
		}

		/// <summary>
		/// Starts at 0 and changes only through the DiffifultyFactor setter. Module3, BigRing1 and
		/// BigRing2 read it inside their lambdas on every evaluation, so a new value also moves
		/// bullets already in flight, not just ones released afterwards.
		/// </summary>
		private float m_difficultyFactor = 0;

		/// <summary>
		/// Index of the bullet within its group, read by the lambdas at call time. Most formulas
		/// use it as id/count, a fraction that spreads bullets around an angle. Module3 and Module4
		/// use id+1 for their x angle, and BigRing1 and BigRing2 divide by count-1 instead.
		/// </summary>
		public double id;
		/// <summary>
		/// Group size that id is divided by. The fields are doubles, so a count of 0 makes id/count
		/// infinity or NaN instead of throwing, and that value flows straight into the returned
		/// vector. BigRing1 and BigRing2 divide by count-1, so for them a count of 1 has the same
		/// effect: id 0 then gives 0/0, which is NaN.
		/// </summary>
		public double count;
		/// <summary>
		/// Time input. Every formula scales it down first, for example to t/6000 or t/6000.5, so a
		/// t of a few thousand gives a scaled time near 1. Most positions grow in proportion to
		/// that scaled time, and at t = 0 the main terms vanish and only small offsets remain.
		/// </summary>
		public double t;

		/// <summary>
		/// Write-only: there is no getter, so callers cannot read back the current factor. The
		/// runner formulas pass it to MathHelper.Lerp as the blend amount, so 0 and 1 select the
		/// two ends of each formula's range.
		/// </summary>
		public float DiffifultyFactor
		{
			set
			{
				m_difficultyFactor = value;
			}
		}
		
		/// <summary>
		/// Chooses the formula set from the level file name. The match is exact and case-sensitive
		/// on the name without folder or extension, so a path such as levels/voltage_lv_2.xml
		/// selects the second set. A name that matches no case leaves the table untouched, keeping
		/// whatever an earlier Initialize or InitializeRunner call registered.
		/// </summary>
		public void Initialize()
		{
			// GetFileNameWithoutExtension strips both the directory and the final extension. A
			// null LevelFilename yields null, which the switch below matches to no case, so
			// nothing is loaded.
			string fileName = System.IO.Path.GetFileNameWithoutExtension(m_levelState.LevelFilename);
			// Each branch calls a method that clears the table first, so moving to another level
			// replaces the previous formula set rather than merging with it.
			switch (fileName)
			{
				case "voltage":
					Initializevoltage();
					break;
				case "voltage_lv_2":
					Initializevoltage_lv_2();
					break;
				case "voltage_lv_3":
					Initializevoltage_lv_3();
					break;
			}
		}
		
		/// <summary>
		/// Loads the runner formula set. It shares the single table with the level sets, so
		/// whichever of Initialize or InitializeRunner ran last decides which keys Evaluate can
		/// find.
		/// </summary>
		public void InitializeRunner()
		{
			// Forwards to the method that clears the table and registers the runner keys; it takes
			// no input from the level state.
			Initialize_runner();
		}
		
		/// <summary>
		/// Shared by every initializer and by Evaluate. It starts empty, so calling Evaluate before
		/// any initializer has run throws for every key. Each stored lambda takes no arguments and
		/// reads id, count, t and the difficulty factor from this instance when it is invoked, not
		/// when it is registered.
		/// </summary>
		private Dictionary<string, Func<Microsoft.Xna.Framework.Vector2>> m_evaluateFunctions = new Dictionary<string, Func<Microsoft.Xna.Framework.Vector2>>();
		
		/// <summary>
		/// Runs the formula registered under name and returns its result. The value is computed in
		/// double precision and narrowed to float only when the Vector2 is built. Nothing is
		/// cached, so two calls with the same name return different points if id, count or t
		/// changed in between.
		/// </summary>
		public Microsoft.Xna.Framework.Vector2 Evaluate(string name)
		{
			// The dictionary indexer throws KeyNotFoundException when name is not in the active
			// set and ArgumentNullException when name is null; there is no fallback position.
			return m_evaluateFunctions[name]();
		}
		/// <summary>
		/// Registers the formula set for the level file named voltage. The entries come in pairs:
		/// the second of each pair subtracts count where the first adds it and flips the sign of
		/// the sideways sway. The pairs differ from each other in sway speed and in how far x and y
		/// stretch.
		/// </summary>
		public void Initializevoltage()
		{
			// Clearing first means no key from a previously loaded set survives, so a later
			// Evaluate on such a key throws.
			m_evaluateFunctions.Clear();
			// The key is an opaque string that callers must pass to Evaluate unchanged; the code
			// never parses it.
			string key = "9ae364ef-6504-42b9-9b6d-213c6236297e3d8465b4-4a43-45a0-be80-bd4fddb8ddae";
			Func<Microsoft.Xna.Framework.Vector2> value = () =>
			{
				// Dividing by 6000.5 rather than 6000 makes the scaled time reach exactly 1 at t =
				// 6000.5. The second time value drives the sideways sway: at the 0.0004 rate the
				// sine angle grows by 6.28 * 0.0004 = 0.002512 rad per unit, so b completes one
				// cycle roughly every 2501 units of t.
				double _t = (double)t/6000.5d;
				double _t_2 = (double)t*0.0004d;
				// id/(count*2) runs from 0 toward 0.5 as id goes from 0 to count-1, so the angle
				// covers about half a turn across the group. The count/1 term is just count; it
				// adds count * 6.28 radians, which for whole-number counts is close to whole
				// turns. For example, count 4 adds 25.12 rad, 0.013 short of four full turns. The
				// radius grows linearly with the scaled time.
				double x = Math.Sin((id/(count*2)+count/1)*6.28)*(double)_t;
				// y uses id/count over a full turn, so the y offsets follow one cosine cycle
				// around the group while x follows the half-turn sine above.
				double y = Math.Cos(id/count*6.28)*(double)_t;
				// This sway does not depend on id, so every bullet in the group shifts sideways by
				// the same amount at the same t.
				double b = Math.Sin((double)_t_2*6.28)*0.3d;
				// Small per-bullet ripple on y. Its phase mixes the bullet's place in the group
				// with the time term, and its amplitude stays at 0.01 while x and y grow. At t = 0
				// the whole result is (0, 0.01 * cos(id/count * 6.28)), for example (0, 0.01) for
				// id 0.
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.01d;

				// The sums are built in double and cast to float only here, so full precision is
				// kept until the vector is formed.
				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			// Dictionary.Add throws on a key that is already present. This guard instead keeps the
			// first lambda registered under a key and drops any later one with the same key during
			// the same fill.
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			// Reusing the key and value locals is harmless, because none of the lambdas reads
			// them. Each assignment creates a new delegate, and the one already added stays in the
			// dictionary.
			key = "9ae364ef-6504-42b9-9b6d-213c6236297e6ae28463-2393-4139-b4b4-a1e5001741fe";
			value = () =>
			{
				double _t = (double)t/6000.5d;
				double _t_2 = (double)t*0.0004d;
				// Mirror of the first entry. The angle offset is -count instead of +count, so the
				// two angles differ by 2 * count * 6.28 radians, which is close to whole turns for
				// whole-number counts.
				double x = Math.Sin((id/(count*2)-count/1)*6.28)*(double)_t;
				double y = Math.Cos(id/count*6.28)*(double)_t;
				// The -0.3 amplitude makes b here the exact negation of the first entry's b for
				// the same t, so the two sway to opposite sides in step.
				double b = Math.Sin((double)_t_2*6.28)*-0.3d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.01d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			// Second pair of this set: same structure as the first pair, with a slower sway and a
			// taller y.
			key = "9ae364ef-6504-42b9-9b6d-213c6236297e35dc2e93-9bd3-408a-b86f-978e6c7c885e";
			value = () =>
			{
				double _t = (double)t/6000.5d;
				// The slower 0.0003 rate stretches the sway cycle to about 3335 units of t, from
				// 2π / (6.28 * 0.0003).
				double _t_2 = (double)t*0.0003d;
				double x = Math.Sin((id/(count*2)+count/1)*6.28)*(double)_t;
				// The extra factor of 1.5 stretches y relative to the first pair, so at scaled
				// time 1 and id 0 the base y is 1.5 instead of 1.
				double y = Math.Cos(id/count*6.28)*1.5*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.3d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.01d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			// Mirror of the previous entry, in the same way the second entry mirrors the first:
			// count is subtracted and the sway below is negated.
			key = "9ae364ef-6504-42b9-9b6d-213c6236297e42d13623-d2fb-4733-be8d-beb160e21350";
			value = () =>
			{
				double _t = (double)t/6000.5d;
				double _t_2 = (double)t*0.0003d;
				double x = Math.Sin((id/(count*2)-count/1)*6.28)*(double)_t;
				double y = Math.Cos(id/count*6.28)*1.5*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*-0.3d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.01d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			// Third pair: keeps the 0.0003 sway rate but enlarges both axes and the sway
			// amplitude.
			key = "9ae364ef-6504-42b9-9b6d-213c6236297e9387b654-7648-41c9-8001-74d006d98863";
			value = () =>
			{
				double _t = (double)t/6000.5d;
				double _t_2 = (double)t*0.0003d;
				// This pair scales x by 2 and y by 1.75, so the pattern spreads wider than it is
				// tall. At scaled time 1 and id 0 the base y is 1.75 before the ripple.
				double x = Math.Sin((id/(count*2)+count/1)*6.28)*2d*(double)_t;
				double y = Math.Cos(id/count*6.28)*1.75d*(double)_t;
				// A 0.35 sway amplitude, slightly larger than the 0.3 used by the other pairs in
				// this set.
				double b = Math.Sin((double)_t_2*6.28)*0.35d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.01d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			// Mirrored partner of the 2x-wide entry: -count in the angle and -0.35 sway, with the
			// same axis stretch.
			key = "9ae364ef-6504-42b9-9b6d-213c6236297e79049829-b6bd-490f-be47-595fc8126809";
			value = () =>
			{
				double _t = (double)t/6000.5d;
				double _t_2 = (double)t*0.0003d;
				double x = Math.Sin((id/(count*2)-count/1)*6.28)*2d*(double)_t;
				double y = Math.Cos(id/count*6.28)*1.75d*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*-0.35d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.01d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9ae364ef-6504-42b9-9b6d-213c6236297e73451eb9-9252-41e9-8bce-c0d37ee5580d";
			value = () =>
			{
				double _t = (double)t/6000.5d;
				double _t_2 = (double)t*0.0004d;
				double x = Math.Sin((id/(count*2)+count/1)*6.28)*(double)_t;
				// The last pair returns to the faster 0.0004 sway rate of the first pair but
				// stretches y by 1.4.
				double y = Math.Cos(id/count*6.28)*1.4d*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.3d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.01d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			// Mirror of the previous entry: -count in the x angle and -0.3 sway, so the two swing
			// to opposite sides at the same speed.
			key = "9ae364ef-6504-42b9-9b6d-213c6236297e78679a5f-d1c7-4437-9264-41459a30ee1a";
			value = () =>
			{
				double _t = (double)t/6000.5d;
				double _t_2 = (double)t*0.0004d;
				double x = Math.Sin((id/(count*2)-count/1)*6.28)*(double)_t;
				double y = Math.Cos(id/count*6.28)*1.4d*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*-0.3d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.01d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
		}
		
		/// <summary>
		/// Registers the set for voltage_lv_2. It opens with entries that use t/5000 and a very
		/// slow sway, followed by many entries that all share one body built on t/6000 and differ
		/// only in their key.
		/// </summary>
		public void Initializevoltage_lv_2()
		{
			m_evaluateFunctions.Clear();
			// Keys are looked up by exact string equality in Evaluate, so a single changed
			// character makes a different entry.
			string key = "5719e3a6-963c-436a-a8fd-3d29788be73aaebd7d50-0846-4388-a059-f6f26cb18c7d";
			Func<Microsoft.Xna.Framework.Vector2> value = () =>
			{
				// Scaled time reaches 1 at t = 5000. The sway rate of 0.00005 gives 6.28 * 0.00005
				// = 0.000314 rad per unit, so b needs about 20010 units of t for one cycle.
				double _t = (double)t/5000d;
				double _t_2 = (double)t*0.00005d;
				// The -1 factor mirrors this entry's x to the negative side. With the 2.37
				// multiplier the angle only reaches 2.37 * (count-1)/count radians, well under a
				// full turn. Example with t = 5000, count 4, id 2: id/count = 0.5, the angle is
				// 1.185, and x = -sin(1.185) ≈ -0.93.
				double x = Math.Sin(id/count*2.37)*(double)_t*(-1d);
				// The 3.14 multiplier gives half a turn across the group, so y falls from the full
				// scaled time at id 0 toward its negative as id approaches count. With t = 5000,
				// id 0 gives y = 1 and id 2 of 4 gives cos(1.57) ≈ 0.
				double y = Math.Cos(id/count*3.14)*(double)_t;
				// Amplitude 0.01 keeps this shared sideways drift tiny. At t = 5000 the time term
				// is 0.25 and sin(1.57) ≈ 1, so b ≈ 0.01, giving id 0 of 4 a result near (0.01,
				// 1.00).
				double b = Math.Sin((double)_t_2*6.28)*0.01d;
				// The ripple amplitude here is 0.02, twice that of the voltage set, and it turns
				// slowly because the time term grows only 0.00005 per unit of t.
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.02d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "5719e3a6-963c-436a-a8fd-3d29788be73a6327fe53-a801-4ddc-a78a-a51b9026b22f";
			value = () =>
			{
				double _t = (double)t/5000d;
				double _t_2 = (double)t*0.00005d;
				// Same as the first entry except that x is not negated and the angle multiplier is
				// 2.57, so these bullets fan out to the positive side and slightly further around.
				double x = Math.Sin(id/count*2.57)*(double)_t;
				double y = Math.Cos(id/count*3.14)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.01d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.02d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "5719e3a6-963c-436a-a8fd-3d29788be73aeda74e9a-a55f-4d02-b59c-3521b08027c9";
			value = () =>
			{
				double _t = (double)t/5000d;
				double _t_2 = (double)t*0.00005d;
				// Identical body to the previous entry under its own key, so both keys give the
				// same motion for the same id, count and t.
				double x = Math.Sin(id/count*2.57)*(double)_t;
				double y = Math.Cos(id/count*3.14)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.01d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.02d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "5719e3a6-963c-436a-a8fd-3d29788be73aa0883159-27a4-441f-9725-2f64c2f5e304";
			value = () =>
			{
				double _t = (double)t/5000d;
				double _t_2 = (double)t*0.00005d;
				// The 4.3 multiplier carries the angle past 3.14 toward 4.3 radians. Because sin
				// turns negative after 3.14, the last ids in the group wrap back to negative x.
				double x = Math.Sin(id/count*4.3)*(double)_t;
				double y = Math.Cos(id/count*3.14)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.01d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.02d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "5719e3a6-963c-436a-a8fd-3d29788be73a7db06647-c68e-4ad6-a57d-18d2c512f273";
			value = () =>
			{
				double _t = (double)t/5000d;
				double _t_2 = (double)t*0.00005d;
				// Repeats the body of the first entry of this set, including the negated 2.37
				// sweep, under a different key.
				double x = Math.Sin(id/count*2.37)*(double)_t*(-1d);
				double y = Math.Cos(id/count*3.14)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.01d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.02d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "5719e3a6-963c-436a-a8fd-3d29788be73a35e9d22e-1e7b-45c7-b6c5-fa91e3a27684";
			value = () =>
			{
				double _t = (double)t/5000d;
				double _t_2 = (double)t*0.00005d;
				// Same 2.57 sweep as the second entry; only the key differs.
				double x = Math.Sin(id/count*2.57)*(double)_t;
				double y = Math.Cos(id/count*3.14)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.01d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.02d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "5719e3a6-963c-436a-a8fd-3d29788be73a147537c4-4cc5-4c9a-88aa-e6fbecdf1a2a";
			value = () =>
			{
				double _t = (double)t/5000d;
				double _t_2 = (double)t*0.00005d;
				// Another 2.57 entry with the same body as the one above.
				double x = Math.Sin(id/count*2.57)*(double)_t;
				double y = Math.Cos(id/count*3.14)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.01d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.02d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "5719e3a6-963c-436a-a8fd-3d29788be73aee6de77e-2779-4528-844f-9b103dbd5b1b";
			value = () =>
			{
				double _t = (double)t/5000d;
				double _t_2 = (double)t*0.00005d;
				// Repeats the wider 4.3 sweep, so these bullets also wrap back to negative x near
				// the end of the group.
				double x = Math.Sin(id/count*4.3)*(double)_t;
				double y = Math.Cos(id/count*3.14)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.01d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.02d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "5719e3a6-963c-436a-a8fd-3d29788be73a0e8a4727-a9ed-44e6-89f4-eaba2e47a4fb";
			value = () =>
			{
				double _t = (double)t/5000d;
				double _t_2 = (double)t*0.00005d;
				// The negated 2.37 sweep again, under a new key.
				double x = Math.Sin(id/count*2.37)*(double)_t*(-1d);
				double y = Math.Cos(id/count*3.14)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.01d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.02d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "5719e3a6-963c-436a-a8fd-3d29788be73acc0a455b-29f5-4fec-b977-3b7f67941d41";
			value = () =>
			{
				double _t = (double)t/5000d;
				double _t_2 = (double)t*0.00005d;
				// Last of the t/5000 entries; it uses the 2.57 sweep. Everything registered after
				// it uses the t/6000 body.
				double x = Math.Sin(id/count*2.57)*(double)_t;
				double y = Math.Cos(id/count*3.14)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.01d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.02d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			// From here to the end of the method every entry uses this same body and only the key
			// changes, so Evaluate gives the same point for any of these keys given the same id,
			// count and t.
			key = "9db861b4-c336-4125-ae22-e89d1baf0ed25376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				// Scaled time reaches 1 at t = 6000. The sway rate of 0.0001 gives one cycle about
				// every 10005 units of t.
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				// Multiplying by 6.28 * 3 makes x sweep three full sine cycles across the group,
				// so bullets a third of the group apart get nearly the same x.
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				// The cosine runs over 6.28 * 3.14 radians, a bit more than three turns, and the
				// +0.2 shifts the y pattern forward. At id 0 the base y is 1.2 times the scaled
				// time.
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				// With amplitude 0.00001 this term stays below a thousandth of a unit and barely
				// moves x.
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				// Worked example for t = 6000 and id 0: scaled time 1 and time term 0.6. Then x ≈
				// 0 + sin(3.768) * 0.00001 ≈ -0.000006, and y = 1.2 + cos(3.768) * 0.1 ≈ 1.2 -
				// 0.081 = 1.119.
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9db861b4-c336-4125-ae22-e89d1baf0ed2f3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9db861b4-c336-4125-ae22-e89d1baf0ed2d279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9db861b4-c336-4125-ae22-e89d1baf0ed2be03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			// Another key bound to the identical formula; callers choosing among these keys all
			// get the same motion.
			key = "88d3d9da-4fe9-4e7f-8d75-ebb14211c9265376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "88d3d9da-4fe9-4e7f-8d75-ebb14211c926f3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "88d3d9da-4fe9-4e7f-8d75-ebb14211c926d279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "88d3d9da-4fe9-4e7f-8d75-ebb14211c926be03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			// Worked example for t = 3000 and id 0: scaled time 0.5 and time term 0.3, so the
			// angle is 1.884. Then y = 1.2 * 0.5 + cos(1.884) * 0.1 ≈ 0.6 - 0.031 = 0.569, and x
			// stays within 0.00001 of 0.
			key = "22ed620d-6395-4348-8d6e-f990dfcf6c085376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "22ed620d-6395-4348-8d6e-f990dfcf6c08f3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "22ed620d-6395-4348-8d6e-f990dfcf6c08d279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "22ed620d-6395-4348-8d6e-f990dfcf6c08be03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			// With count 6 and id 2, id/count is one third, so the x angle is 6.28 and sin is
			// about -0.003, nearly the same x as id 0. The y angle is 6.573, and cos of that plus
			// 0.2 gives about 1.158 times the scaled time.
			key = "dbd12c6b-74d4-42c0-8f86-56d1fc45668f5376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "dbd12c6b-74d4-42c0-8f86-56d1fc45668ff3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "dbd12c6b-74d4-42c0-8f86-56d1fc45668fd279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "dbd12c6b-74d4-42c0-8f86-56d1fc45668fbe03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			// At t = 0 every term scaled by time vanishes, so these entries return (0, 0.1 *
			// cos(id/count * 6.28)), for example (0, 0.1) for id 0.
			key = "dd63820b-9f18-486d-a412-d6b26f2fa6835376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "dd63820b-9f18-486d-a412-d6b26f2fa683f3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "dd63820b-9f18-486d-a412-d6b26f2fa683d279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "dd63820b-9f18-486d-a412-d6b26f2fa683be03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			// Each of these registrations builds its own delegate object even though the bodies
			// match, so the table holds separate delegates that compute the same thing.
			key = "8c4e4441-e940-4606-add0-f31fd600fd405376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "8c4e4441-e940-4606-add0-f31fd600fd40f3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "8c4e4441-e940-4606-add0-f31fd600fd40d279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "8c4e4441-e940-4606-add0-f31fd600fd40be03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			// With count 4 and id 1, id/count = 0.25, so the x angle is 4.71 and x ≈ -1 times the
			// scaled time. The y angle is 4.93, and cos of that is about 0.216, giving a base y of
			// about 0.416 times the scaled time.
			key = "14ab0675-ebbd-40c3-bcd3-0a75aa0c93dd5376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "14ab0675-ebbd-40c3-bcd3-0a75aa0c93ddf3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "14ab0675-ebbd-40c3-bcd3-0a75aa0c93ddd279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "14ab0675-ebbd-40c3-bcd3-0a75aa0c93ddbe03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "62e5e6e0-a274-4fd1-b56d-aa4967e1219c5376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "62e5e6e0-a274-4fd1-b56d-aa4967e1219cf3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "62e5e6e0-a274-4fd1-b56d-aa4967e1219cd279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "62e5e6e0-a274-4fd1-b56d-aa4967e1219cbe03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "7b7c324e-1f49-4966-b564-1f784350345f5376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "7b7c324e-1f49-4966-b564-1f784350345ff3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "7b7c324e-1f49-4966-b564-1f784350345fd279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "7b7c324e-1f49-4966-b564-1f784350345fbe03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "589bb5fa-fb18-4339-8a4f-bf0525b3cafe5376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "589bb5fa-fb18-4339-8a4f-bf0525b3cafef3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "589bb5fa-fb18-4339-8a4f-bf0525b3cafed279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "589bb5fa-fb18-4339-8a4f-bf0525b3cafebe03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			// Doubling t doubles the scaled time, so positions move twice as far out. At t = 12000
			// and id 0, the base y is 2.4, and the ripple cos(7.536) * 0.1 ≈ 0.031 brings y to
			// about 2.431.
			key = "e2ad0e9d-13bd-4385-bcc1-d741837a75115376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "e2ad0e9d-13bd-4385-bcc1-d741837a7511f3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "e2ad0e9d-13bd-4385-bcc1-d741837a7511d279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "e2ad0e9d-13bd-4385-bcc1-d741837a7511be03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9aa85350-bab5-4c48-b9b5-52bd8cc186da5376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9aa85350-bab5-4c48-b9b5-52bd8cc186daf3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9aa85350-bab5-4c48-b9b5-52bd8cc186dad279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9aa85350-bab5-4c48-b9b5-52bd8cc186dabe03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			// This exact key was registered earlier in this method, so the guard below skips this
			// lambda and keeps the earlier one. Both bodies are identical, so the result of
			// Evaluate is the same either way.
			key = "14ab0675-ebbd-40c3-bcd3-0a75aa0c93dd5376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "14ab0675-ebbd-40c3-bcd3-0a75aa0c93ddf3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "14ab0675-ebbd-40c3-bcd3-0a75aa0c93ddd279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "14ab0675-ebbd-40c3-bcd3-0a75aa0c93ddbe03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "62e5e6e0-a274-4fd1-b56d-aa4967e1219c5376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "62e5e6e0-a274-4fd1-b56d-aa4967e1219cf3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "62e5e6e0-a274-4fd1-b56d-aa4967e1219cd279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "62e5e6e0-a274-4fd1-b56d-aa4967e1219cbe03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "7b7c324e-1f49-4966-b564-1f784350345f5376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "7b7c324e-1f49-4966-b564-1f784350345ff3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "7b7c324e-1f49-4966-b564-1f784350345fd279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "7b7c324e-1f49-4966-b564-1f784350345fbe03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "589bb5fa-fb18-4339-8a4f-bf0525b3cafe5376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "589bb5fa-fb18-4339-8a4f-bf0525b3cafef3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "589bb5fa-fb18-4339-8a4f-bf0525b3cafed279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "589bb5fa-fb18-4339-8a4f-bf0525b3cafebe03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "e2ad0e9d-13bd-4385-bcc1-d741837a75115376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "e2ad0e9d-13bd-4385-bcc1-d741837a7511f3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "e2ad0e9d-13bd-4385-bcc1-d741837a7511d279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "e2ad0e9d-13bd-4385-bcc1-d741837a7511be03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9aa85350-bab5-4c48-b9b5-52bd8cc186da5376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9aa85350-bab5-4c48-b9b5-52bd8cc186daf3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9aa85350-bab5-4c48-b9b5-52bd8cc186dad279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9aa85350-bab5-4c48-b9b5-52bd8cc186dabe03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			// Also a key registered earlier in this method. The guard skips it in the same way, as
			// it does for every key repeated from here to the end of the method.
			key = "9db861b4-c336-4125-ae22-e89d1baf0ed25376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9db861b4-c336-4125-ae22-e89d1baf0ed2f3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9db861b4-c336-4125-ae22-e89d1baf0ed2d279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9db861b4-c336-4125-ae22-e89d1baf0ed2be03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "88d3d9da-4fe9-4e7f-8d75-ebb14211c9265376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "88d3d9da-4fe9-4e7f-8d75-ebb14211c926f3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "88d3d9da-4fe9-4e7f-8d75-ebb14211c926d279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "88d3d9da-4fe9-4e7f-8d75-ebb14211c926be03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "22ed620d-6395-4348-8d6e-f990dfcf6c085376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "22ed620d-6395-4348-8d6e-f990dfcf6c08f3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "22ed620d-6395-4348-8d6e-f990dfcf6c08d279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "22ed620d-6395-4348-8d6e-f990dfcf6c08be03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "dbd12c6b-74d4-42c0-8f86-56d1fc45668f5376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "dbd12c6b-74d4-42c0-8f86-56d1fc45668ff3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "dbd12c6b-74d4-42c0-8f86-56d1fc45668fd279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "dbd12c6b-74d4-42c0-8f86-56d1fc45668fbe03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "dd63820b-9f18-486d-a412-d6b26f2fa6835376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "dd63820b-9f18-486d-a412-d6b26f2fa683f3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "dd63820b-9f18-486d-a412-d6b26f2fa683d279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "dd63820b-9f18-486d-a412-d6b26f2fa683be03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "8c4e4441-e940-4606-add0-f31fd600fd405376850a-85b4-48e8-a22c-1d68be9ea93e";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "8c4e4441-e940-4606-add0-f31fd600fd40f3f7d4f4-6d15-431e-b297-382286f16f29";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "8c4e4441-e940-4606-add0-f31fd600fd40d279ba11-edcf-4cae-9037-20a5f92fdaf4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "8c4e4441-e940-4606-add0-f31fd600fd40be03d80a-16ff-42ec-9653-91e5628dc7dc";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/count)*6.28*3)*(double)_t;
				double y = (Math.Cos((id/count)*6.28*3.14)+0.2)*(double)_t;
				double b = Math.Sin((double)_t_2*6.28)*0.00001d;
				double b_2 = Math.Cos(id/count*6.28+(double)_t_2*6.28)*0.1d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			// After the last guard, the table holds each key seen in this method exactly once,
			// bound to the first lambda registered for it.
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
		}
		
		/// <summary>
		/// Registers the set for voltage_lv_3. Every entry rotates its bullets over time and adds a
		/// steady forward drift in y; the entries differ only in how wide x swings and how fast y
		/// drifts.
		/// </summary>
		public void Initializevoltage_lv_3()
		{
			m_evaluateFunctions.Clear();
			string key = "9660b1f0-6bfd-4575-bbcd-e319e55437329a426260-322d-4838-9f84-f9444b19dd84";
			Func<Microsoft.Xna.Framework.Vector2> value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				// The angle adds a phase driven by time and taken modulo 6.28, so the ring spins
				// as t grows. C# % on doubles keeps the dividend's sign, so for t ≥ 0 the phase
				// stays in [0, 6.28). Example at t = 6000: scaled time 1 and phase 15 % 6.28 =
				// 2.44, so id 0 gets x = sin(2.44) * 0.75 ≈ 0.48.
				double x = Math.Sin((id/(count*1))*6.28+((_t*15)%6.28))*(double)_t*0.75d;
				// The y phase turns the opposite way at a third of the x rate, and the 1.5 *
				// scaled-time term moves every bullet forward together. For t = 6000 and id 0:
				// cos(-5) ≈ 0.284, times 0.3 gives 0.085, plus 1.5, so y ≈ 1.585.
				double y = Math.Cos(id/count*6.28-((_t*5)%6.28))*(double)_t*0.3d+((double)_t*1.5d);
				// Using 3.28 instead of 6.28 slows this sway. At t = 6000 it is sin(1.968) * 0.01
				// ≈ 0.009, and the ripple is about -0.008, so the final point for id 0 is about
				// (0.49, 1.58).
				double b = Math.Sin((double)_t_2*3.28)*0.01d;
				// The ripple phase uses 3.28 per group, about half a turn across the ids, while
				// its time part still turns at 6.28 per time unit.
				double b_2 = Math.Cos(id/count*3.28+(double)_t_2*6.28)*0.01d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9660b1f0-6bfd-4575-bbcd-e319e554373241380560-2c64-4684-adca-b9c7ebf6ef4c";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				// Same motion as the first entry, with x narrowed to 0.3 times the scaled time.
				double x = Math.Sin((id/(count*1))*6.28+((_t*15)%6.28))*(double)_t*0.3d;
				double y = Math.Cos(id/count*6.28-((_t*5)%6.28))*(double)_t*0.3d+((double)_t*1.5d);
				double b = Math.Sin((double)_t_2*3.28)*0.01d;
				double b_2 = Math.Cos(id/count*3.28+(double)_t_2*6.28)*0.01d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9660b1f0-6bfd-4575-bbcd-e319e554373281395f36-9981-4666-8a77-18967c6017a4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				// The x swing is 0.65 times the scaled time, between the first two entries' 0.75
				// and 0.3.
				double x = Math.Sin((id/(count*1))*6.28+((_t*15)%6.28))*(double)_t*0.65d;
				double y = Math.Cos(id/count*6.28-((_t*5)%6.28))*(double)_t*0.3d+((double)_t*1.5d);
				double b = Math.Sin((double)_t_2*3.28)*0.01d;
				double b_2 = Math.Cos(id/count*3.28+(double)_t_2*6.28)*0.01d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9660b1f0-6bfd-4575-bbcd-e319e55437329c148391-2b72-48a3-bc4a-f9c09c15dc91";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				// The x swing is 0.5 times the scaled time. The next entry has exactly the same
				// body under another key.
				double x = Math.Sin((id/(count*1))*6.28+((_t*15)%6.28))*(double)_t*0.5d;
				double y = Math.Cos(id/count*6.28-((_t*5)%6.28))*(double)_t*0.3d+((double)_t*1.5d);
				double b = Math.Sin((double)_t_2*3.28)*0.01d;
				double b_2 = Math.Cos(id/count*3.28+(double)_t_2*6.28)*0.01d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9660b1f0-6bfd-4575-bbcd-e319e5543732db66e519-58cf-464d-99f9-73d2c2704885";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				// Same body as the previous entry, so the two keys produce the same path.
				double x = Math.Sin((id/(count*1))*6.28+((_t*15)%6.28))*(double)_t*0.5d;
				double y = Math.Cos(id/count*6.28-((_t*5)%6.28))*(double)_t*0.3d+((double)_t*1.5d);
				double b = Math.Sin((double)_t_2*3.28)*0.01d;
				double b_2 = Math.Cos(id/count*3.28+(double)_t_2*6.28)*0.01d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9660b1f0-6bfd-4575-bbcd-e319e5543732ac5dba0c-4b68-4c3a-9659-a85fd483737c";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/(count*1))*6.28+((_t*15)%6.28))*(double)_t*0.2d;
				// This entry narrows x to 0.2 and raises the forward drift to 1.75 times the
				// scaled time, so its bullets advance faster than those of the earlier entries.
				double y = Math.Cos(id/count*6.28-((_t*5)%6.28))*(double)_t*0.3d+((double)_t*1.75d);
				double b = Math.Sin((double)_t_2*3.28)*0.01d;
				double b_2 = Math.Cos(id/count*3.28+(double)_t_2*6.28)*0.01d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "9660b1f0-6bfd-4575-bbcd-e319e5543732ee0f8db1-220b-43f1-ba26-666c84bb9e21";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				double x = Math.Sin((id/(count*1))*6.28+((_t*15)%6.28))*(double)_t*0.2d;
				// The narrowest swing with the fastest drift in this set: y advances at 2 times
				// the scaled time.
				double y = Math.Cos(id/count*6.28-((_t*5)%6.28))*(double)_t*0.3d+((double)_t*2d);
				double b = Math.Sin((double)_t_2*3.28)*0.01d;
				double b_2 = Math.Cos(id/count*3.28+(double)_t_2*6.28)*0.01d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
		}
		
		/// <summary>
		/// Registers the runner formulas under plain-text keys. This set is reached only through
		/// InitializeRunner, and three of its entries depend on the difficulty factor.
		/// </summary>
		public void Initialize_runner()
		{
			m_evaluateFunctions.Clear();
			string key = "Module1";
			Func<Microsoft.Xna.Framework.Vector2> value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				// x and y both rotate over time, in opposite directions, and add linear drift: +1
				// times the scaled time sideways and 2.5 times forward. Example at t = 6000 and id
				// 0: the phases are 20 % 6.28 = 1.16 and 10 % 6.28 = 3.72, so x = -sin(1.16) * 0.3
				// + 1 ≈ 0.725 and y = cos(3.72) * 0.3 + 2.5 ≈ 2.249.
				double x = Math.Sin((id/(count*1))*6.28-((_t*20)%6.28))*(double)_t*0.3d+((double)_t*1);
				double y = Math.Cos(id/count*6.28+((_t*10)%6.28))*(double)_t*0.3d+((double)_t*2.5d);
				double b = Math.Sin((double)_t_2*3.28)*0.01d;
				// At t = 0 the result is (0, 0.01 * cos(id/count * 3.28)); the 3.28 multiplier
				// spreads this ripple over about half a turn across the group.
				double b_2 = Math.Cos(id/count*3.28+(double)_t_2*6.28)*0.01d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "Module2";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				// Mirror of Module1: the phase signs swap and the sideways drift subtracts the
				// scaled time, so the group heads toward negative x at the same forward speed.
				double x = Math.Sin((id/(count*1))*6.28+((_t*20)%6.28))*(double)_t*0.3d-((double)_t*1);
				double y = Math.Cos(id/count*6.28-((_t*10)%6.28))*(double)_t*0.3d+((double)_t*2.5d);
				double b = Math.Sin((double)_t_2*3.28)*0.01d;
				double b_2 = Math.Cos(id/count*3.28+(double)_t_2*6.28)*0.01d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "Module3";
			value = () =>
			{
				// Reads the factor at call time, so its current value applies to every bullet
				// evaluated with this key.
				float df = m_difficultyFactor;
				// Lerp maps the factor onto the range 0 to 0.75: a factor of 0 gives 0, 0.5 gives
				// 0.375 and 1 gives 0.75.
				df = Microsoft.Xna.Framework.MathHelper.Lerp(0f, 0.75f, df);
				// The mapped factor speeds up the scaled time. With factor 1 and t = 6000, the
				// scaled time is 1 * 1.75 = 1.75, so everything that uses it, including the phase,
				// runs 75% further than at factor 0. The sway term below still uses the unscaled
				// t.
				double _t = (double)t/6000d * (1f + df);
				double _t_2 = (double)t*0.0001d;
				// (id+1)/count over 12.48 radians covers about two turns, with the whole ring
				// offset by one step; at id = count-1 the fraction reaches 1.
				double x = Math.Sin((id+1)/count*12.48+((_t*1.5d)%6.28))*(double)_t*1d;
				// cos(id/count * 3.14) + 1 lies between 0 and 2, so y runs from 2.5 times the
				// scaled time at id 0 down toward 1.5 times for the last ids. With factor 1, t =
				// 6000 and id 0, y ≈ 4.375 before the tiny ripple.
				double y = (Math.Cos(id/count*3.14)+1)*(double)_t*0.5d+((double)_t*1.5d);
				// Amplitudes drop to 0.001 here, a tenth of Module1's, so the base pattern
				// dominates.
				double b = Math.Sin((double)_t_2*3.28)*0.001d;
				double b_2 = Math.Cos(id/count*3.28+(double)_t_2*6.28)*0.001d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "Module4";
			value = () =>
			{
				double _t = (double)t/6000d;
				double _t_2 = (double)t*0.0001d;
				// Module3 without the difficulty factor: one turn instead of two, and a phase rate
				// of 3 instead of 1.5 times the scaled time. The y formula is the same as
				// Module3's.
				double x = Math.Sin((id+1)/count*6.28+((_t*3)%6.28))*(double)_t*1d;
				double y = (Math.Cos(id/count*3.14)+1)*(double)_t*0.5d+((double)_t*1.5d);
				double b = Math.Sin((double)_t_2*3.28)*0.001d;
				double b_2 = Math.Cos(id/count*3.28+(double)_t_2*6.28)*0.001d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "BigRing1";
			value = () =>
			{
				float df = m_difficultyFactor;
				// Maps the factor onto the range 0.5 to 1.5, so even a factor of 0 multiplies the
				// scaled time by 1.5, and a factor of 1 multiplies it by 2.5.
				df = Microsoft.Xna.Framework.MathHelper.Lerp(0.5f, 1.5f, df);
				double _t = (double)t/6000d * (1f + df);
				double _t_2 = (double)t*0.0001d;
				// Dividing by count-1 puts id 0 at angle 0 and id count-1 at 6.28, almost the same
				// direction, so the first and last bullets nearly overlap. The -_t phase rotates
				// the ring as it grows. Example with factor 0 and t = 4000: scaled time 1, and id
				// 0 gives x = cos(-1) ≈ 0.540.
				double x = Math.Cos(id/(count-1)*6.28-(_t))*_t*1d;
				// y is the same for every bullet: the whole group moves forward together at 1.5
				// times the scaled time, and only x spreads the bullets apart.
				double y = _t*1.5d;
				double b = Math.Sin((double)_t_2*3.28)*0.001d;
				// Unlike the other formulas, this ripple has no time term, so each bullet keeps a
				// fixed y offset of up to 0.07. At t = 0 the result is (0, 0.07 * sin(id/(count-1)
				// * 6.28)); for example, count 5 and id 1 give about (0, 0.07).
				double b_2 = Math.Sin(id/(count-1d)*6.28)*0.07d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "BigRing2";
			value = () =>
			{
				float df = m_difficultyFactor;
				df = Microsoft.Xna.Framework.MathHelper.Lerp(0.5f, 1.5f, df);
				double _t = (double)t/6000d * (1f + df);
				double _t_2 = (double)t*0.0001d;
				// Mirror of BigRing1: the phase is +_t, so the ring rotates the other way while
				// the forward motion and the fixed ripple stay the same.
				double x = Math.Cos(id/(count-1)*6.28+(_t))*_t*1d;
				double y = _t*1.5d;
				double b = Math.Sin((double)_t_2*3.28)*0.001d;
				double b_2 = Math.Sin(id/(count-1d)*6.28)*0.07d;

				return new Microsoft.Xna.Framework.Vector2((float)(x+b), (float)(y+b_2));
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "Spiral1";
			value = () =>
			{
				double _t = (double)t/6000d;
				// No id or count here, so every bullet evaluated with this key at the same t lands
				// on the same point. x swings at 35 radians per unit of scaled time, with an
				// amplitude that widens from 0.1. At t = 6000, sin(35) ≈ -0.428 times 0.6 gives x
				// ≈ -0.257, and y = 2.
				double x = Math.Sin(_t*35)*(0.1+_t*0.5d);
				// The forward speed of 2 times the scaled time is fixed and does not depend on the
				// difficulty factor.
				double y = _t*2d;
				return new Microsoft.Xna.Framework.Vector2((float)x, (float)y);
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
			key = "Spiral2";
			value = () =>
			{
				double _t = (double)t/6000d;
				// Negating the angle negates the sine, so Spiral2's x is always the opposite of
				// Spiral1's for the same t, while y is identical. At t = 6000 this gives x ≈
				// 0.257.
				double x = Math.Sin(-_t*35)*(0.1+_t*0.5d);
				double y = _t*2d;
				return new Microsoft.Xna.Framework.Vector2((float)x, (float)y);
			};
			
			if(!m_evaluateFunctions.ContainsKey(key))	m_evaluateFunctions.Add(key, value);
			
		}
	}
}
