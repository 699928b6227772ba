/*
 * Holds one key of a Bezier curve: its point, its in and out tangent vectors, their lengths and
 * per-side flags. It can duplicate itself or take over another key's values.
 */
using Microsoft.Xna.Framework;

namespace SyveRa
{
	public class BezierKey
	{

		public Vector2 inTangent;
		public Vector2 outTangent;
		public Vector2 key;
		public bool unifyTangent;
		
		public bool inTangentNonWeighted;
		public bool outTangentNonWeighted;

		public bool inTangentAutoSmooth;
		public bool outTangentAutoSmooth;

		public float inTangentLength;
		public float outTangentLength;

		/// <summary>
		/// A new key starts with all five flags true and with zero vectors and lengths.
		/// </summary>
		public BezierKey()
		{
			inTangentAutoSmooth = true;
			inTangentNonWeighted = true;
			outTangentAutoSmooth = true;
			outTangentNonWeighted = true;
			unifyTangent = true;
		}

		/// <summary>
		/// Returns a separate object with every field copied. Vector2 is a value type, so the copy
		/// shares no state with this key.
		/// </summary>
		public BezierKey Clone()
		{
			BezierKey copy = new BezierKey();

			copy.inTangent = new Vector2(inTangent.X, inTangent.Y);
			copy.inTangentAutoSmooth = inTangentAutoSmooth;
			copy.inTangentLength = inTangentLength;
			copy.inTangentNonWeighted = inTangentNonWeighted;
			copy.key = new Vector2(key.X,key.Y);
			copy.outTangent = new Vector2(outTangent.X,outTangent.Y);
			copy.outTangentAutoSmooth = outTangentAutoSmooth;
			copy.outTangentLength = outTangentLength;
			copy.outTangentNonWeighted = outTangentNonWeighted;
			copy.unifyTangent = unifyTangent;

			return copy;
		}

		/// <summary>
		/// Overwrites every field of this existing instance, so any holder of a reference to it
		/// sees the new values. A null source throws.
		/// </summary>
		public void CopyContent(BezierKey source)
		{
			inTangent = source.inTangent;
			inTangentAutoSmooth = source.inTangentAutoSmooth;
			inTangentLength = source.inTangentLength;
			inTangentNonWeighted = source.inTangentNonWeighted;
			key = source.key;
			outTangent = source.outTangent;
			outTangentAutoSmooth = source.outTangentAutoSmooth;
			outTangentLength = source.outTangentLength;
			outTangentNonWeighted = source.outTangentNonWeighted;
			unifyTangent = source.unifyTangent;
		}
	}
}
