/*
 * Extension methods used across SyveRa for text and math work: culture-invariant conversion
 * between strings and XNA vectors, quaternions and floats; comma-grouped score strings; name-based
 * type lookup; and small numeric helpers for clamping, easing, line distance, Euler angles and
 * quaternion log/exp used to build squad tangents. The Parse and ToStringIC methods form matching
 * pairs: ToStringIC writes components separated by ", ", and the comma-splitting parsers read that
 * form back because float.Parse accepts the leading space. Localize depends on the static
 * m_localizer being assigned before it is called.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Text;
using System.Linq;
using System.Xml.Linq;
using SyveRa;

namespace SyveRa
{
    public static class Extensions
    {
        /// <summary>
        /// Localize calls this directly, so it must be set before any text is localized.
        /// </summary>
        internal static ILocalizer m_localizer;
        internal static ISystemInfo m_systemInfo;

        /// <summary>
        /// A single static buffer that ToScore(int) reuses on every call, so formatting a score
        /// does not allocate a new builder.
        /// </summary>
        static System.Text.StringBuilder stringHelper = new System.Text.StringBuilder(256);

        /// <summary>
        /// Tries the name inside the SyveRa namespace first, then the bare name in every loaded
        /// assembly, so a fully qualified name also resolves. Returns null when neither search
        /// finds it.
        /// </summary>
        public static Type ToType(this string typeString)
        {
            // The SyveRa namespace is tried first, so a short name such as a class inside SyveRa
            // resolves without qualification.
            var typeName = "SyveRa." + typeString;
            var typeResult = System.Type.GetType(typeName);
            if (typeResult != null)
                return typeResult;

            var loadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var asm in loadedAssemblies)
            {
                // The bare name is passed unchanged, and the first loaded assembly that knows it
                // wins.
                typeResult = asm.GetType(typeString);
                if (typeResult != null)
                    break;
            }
            return typeResult;
        }

        /// <summary>
        /// Writes the digits, then inserts a comma every three digits from the right; for 1234567,
        /// len is (7-1)/3 = 2, giving "1234,567" at offset 3, then "1,234,567" at offset 7, because
        /// each inserted comma shifts the next spot by four characters.
        /// </summary>
        public static void ToScore(this StringBuilder builder, int score)
        {
            builder.Clear();
            builder.Append(score.ToString());

            int len = (builder.Length - 1) / 3;
            int offset = 3;
            for (int i = 0; i < len; ++i)
            {
                builder.Insert(builder.Length - offset, ",");
                offset += 4;
            }
        }

        /// <summary>
        /// Formats into the shared stringHelper and copies it out, so the returned string stays
        /// valid after later calls overwrite the buffer.
        /// </summary>
        public static string ToScore(this int score)
        {
            ToScore(stringHelper, score);
            return stringHelper.ToString();
        }

        /// <summary>
        /// Gives lowercase "true" or "false", unlike bool.ToString, which gives "True" or "False".
        /// </summary>
        public static string ToCode(this bool value)
        {
            return value ? "true" : "false";
        }

        public static Vector3 Abs(this Vector3 v)
        {
            return new Vector3(Math.Abs(v.X), Math.Abs(v.Y), Math.Abs(v.Z));
        }

        /// <summary>
        /// Index 0 gives X and 1 gives Y; any other value, negative ones included, falls through to
        /// Z.
        /// </summary>
        public static float At(this Vector3 v, int i)
        {
            if (i == 0)
                return v.X;
            else if (i == 1)
                return v.Y;
            else
                return v.Z;
        }

        /// <summary>
        /// Invariant culture makes "1.5" parse the same way whatever the device culture is; invalid
        /// input throws from float.Parse.
        /// </summary>
        public static float ParseFloat(this String value)
        {
            System.Globalization.NumberFormatInfo formatInfo =
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
            float result = 0;
            result = float.Parse(value, formatInfo);
            return result;
        }

        /// <summary>
        /// The incoming string is ignored; only the formatted value is returned, and it is written
        /// with invariant culture.
        /// </summary>
        public static String FromFloat(this String retString, float value)
        {
            System.Globalization.NumberFormatInfo formatInfo =
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
            retString = "";
            try
            {
                retString = value.ToString(formatInfo);
            }
            catch
            {
                throw new FormatException("Error parsing float");
            }
            return retString;
        }

        /// <summary>
        /// Despite the name, this throws on failure rather than reporting it, and the receiver's
        /// value is discarded; the input is "x,y,z", extra parts are ignored, and too few parts end
        /// as the FormatException below.
        /// </summary>
        public static Vector3 TryParse(this Vector3 point, String value)
        {
            System.Globalization.NumberFormatInfo formatInfo =
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

            string[] nums = value.Split(',');
            point = new Vector3();
            try
            {
                point.X = float.Parse(nums[0], formatInfo);
                point.Y = float.Parse(nums[1], formatInfo);
                point.Z = float.Parse(nums[2], formatInfo);
            }
            catch
            {
                throw new FormatException("Error parsing vector3");
            }
            return point;
        }

        /// <summary>
        /// Space-separated form; two spaces in a row produce an empty part, which fails to parse
        /// and raises the FormatException.
        /// </summary>
        public static Vector4 ParseVector4WS(this String value)
        {
            System.Globalization.NumberFormatInfo formatInfo =
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

            string[] nums = value.Split(' ');
            Vector4 point;
            point = new Vector4();
            try
            {
                point.X = float.Parse(nums[0], formatInfo);
                point.Y = float.Parse(nums[1], formatInfo);
                point.Z = float.Parse(nums[2], formatInfo);
                point.W = float.Parse(nums[3], formatInfo);
            }
            catch
            {
                throw new FormatException("Error parsing vector4");
            }
            return point;
        }

        /// <summary>
        /// Space-separated counterpart of ParseVector3, with the same handling of empty parts and
        /// short input.
        /// </summary>
        public static Vector3 ParseVector3WS(this String value)
        {
            System.Globalization.NumberFormatInfo formatInfo =
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

            string[] nums = value.Split(' ');
            Vector3 point;
            point = new Vector3();
            try
            {
                point.X = float.Parse(nums[0], formatInfo);
                point.Y = float.Parse(nums[1], formatInfo);
                point.Z = float.Parse(nums[2], formatInfo);
            }
            catch
            {
                throw new FormatException("Error parsing vector3");
            }
            return point;
        }

        /// <summary>
        /// Reads the "x, y" form that ToStringIC(Vector2) writes; a missing second part is reported
        /// as a FormatException.
        /// </summary>
        public static Vector2 ParseVector2(this String value)
        {
            System.Globalization.NumberFormatInfo formatInfo =
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

            string[] nums = value.Split(',');
            Vector2 point;
            point = new Vector2();
            try
            {
                point.X = float.Parse(nums[0], formatInfo);
                point.Y = float.Parse(nums[1], formatInfo);
            }
            catch
            {
                throw new FormatException("Error parsing vector2");
            }
            return point;
        }

        /// <summary>
        /// On failure, error is set and the vector is returned with every component parsed before
        /// the bad one kept and the rest zero, so "3,x" gives (3, 0) with error true.
        /// </summary>
        public static Vector2 TryParseVector2(this String value, out bool error)
        {
            error = false;

            System.Globalization.NumberFormatInfo formatInfo =
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

            string[] nums = value.Split(',');
            Vector2 point;
            point = new Vector2();
            try
            {
                point.X = float.Parse(nums[0], formatInfo);
                point.Y = float.Parse(nums[1], formatInfo);
            }
            catch
            {
                error = true;
            }
            return point;
        }

        public static string ToStringIC(this float vec)
        {
            System.Globalization.NumberFormatInfo formatInfo =
                  System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

            return vec.ToString(formatInfo);
        }

        /// <summary>
        /// Output such as "1.5, 2" round-trips through ParseVector2 and TryParseVector2.
        /// </summary>
        public static string ToStringIC(this Vector2 vec)
        {
            System.Globalization.NumberFormatInfo formatInfo =
                    System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

            string point = vec.X.ToString(formatInfo) + ", " + vec.Y.ToString(formatInfo);

            return point;
        }

        public static string ToStringIC(this Vector3 vec)
        {
            System.Globalization.NumberFormatInfo formatInfo =
                  System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

            string point = vec.X.ToString(formatInfo) + ", "
                         + vec.Y.ToString(formatInfo) + ", "
                         + vec.Z.ToString(formatInfo);

            return point;
        }

        public static string ToStringIC(this Vector4 vec)
        {
            System.Globalization.NumberFormatInfo formatInfo =
                  System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

            string point = vec.X.ToString(formatInfo) + ", "
                         + vec.Y.ToString(formatInfo) + ", "
                         + vec.Z.ToString(formatInfo) + ", "
                         + vec.W.ToString(formatInfo);
            return point;
        }

        public static string ToStringIC(this Quaternion vec)
        {
            System.Globalization.NumberFormatInfo formatInfo =
                  System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

            string point = vec.X.ToString(formatInfo) + ", "
                         + vec.Y.ToString(formatInfo) + ", "
                         + vec.Z.ToString(formatInfo) + ", "
                         + vec.W.ToString(formatInfo);

            return point;
        }

        /// <summary>
        /// Comma form read back from ToStringIC(Vector3); extra parts past the third are ignored.
        /// </summary>
        public static Vector3 ParseVector3(this String value)
        {
            System.Globalization.NumberFormatInfo formatInfo =
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

            string[] nums = value.Split(',');
            Vector3 point;
            point = new Vector3();
            try
            {
                point.X = float.Parse(nums[0], formatInfo);
                point.Y = float.Parse(nums[1], formatInfo);
                point.Z = float.Parse(nums[2], formatInfo);
            }
            catch
            {
                throw new FormatException("Error parsing vector3");
            }
            return point;
        }

        /// <summary>
        /// Like TryParseVector2: components parsed before the first failure keep their values and
        /// error turns true.
        /// </summary>
        public static Vector3 TryParseVector3(this String value, out bool error)
        {
            error = false;

            System.Globalization.NumberFormatInfo formatInfo =
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

            string[] nums = value.Split(',');
            Vector3 point;
            point = new Vector3();
            try
            {
                point.X = float.Parse(nums[0], formatInfo);
                point.Y = float.Parse(nums[1], formatInfo);
                point.Z = float.Parse(nums[2], formatInfo);
            }
            catch
            {
                error = true;
            }
            return point;
        }

        public static Vector4 ParseVector4(this String value)
        {
            System.Globalization.NumberFormatInfo formatInfo =
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

            string[] nums = value.Split(',');
            Vector4 point;
            point = new Vector4();
            try
            {
                point.X = float.Parse(nums[0], formatInfo);
                point.Y = float.Parse(nums[1], formatInfo);
                point.Z = float.Parse(nums[2], formatInfo);
                point.W = float.Parse(nums[3], formatInfo);
            }
            catch
            {
                throw new FormatException("Cannot parse Vector4");
            }
            return point;
        }

        /// <summary>
        /// Same partial-result behaviour as TryParseVector3, over four components.
        /// </summary>
        public static Vector4 TryParseVector4(this String value, out bool error)
        {
            error = false;

            System.Globalization.NumberFormatInfo formatInfo =
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

            string[] nums = value.Split(',');
            Vector4 point;
            point = new Vector4();
            try
            {
                point.X = float.Parse(nums[0], formatInfo);
                point.Y = float.Parse(nums[1], formatInfo);
                point.Z = float.Parse(nums[2], formatInfo);
                point.W = float.Parse(nums[3], formatInfo);
            }
            catch
            {
                error = true;
            }

            return point;
        }

        /// <summary>
        /// Fills the fields in X, Y, Z, W order, the same order ToStringIC(Quaternion) writes them.
        /// </summary>
        public static Quaternion ParseQuaternion(this String value)
        {
            System.Globalization.NumberFormatInfo formatInfo =
                System.Globalization.CultureInfo.InvariantCulture.NumberFormat;

            string[] nums = value.Split(',');
            Quaternion point;
            point = new Quaternion();
            try
            {
                point.X = float.Parse(nums[0], formatInfo);
                point.Y = float.Parse(nums[1], formatInfo);
                point.Z = float.Parse(nums[2], formatInfo);
                point.W = float.Parse(nums[3], formatInfo);
            }
            catch
            {
                throw new FormatException("Cannot parse quaternion");
            }
            return point;
        }

        /// <summary>
        /// Returns the axis in XYZ and the angle in radians in W, computed as 2·acos(w); the
        /// identity (0,0,0,1) gives angle 0 and, through the small-s branch, axis (0,0,0).
        /// </summary>
        public static Vector4 ToAxisAngle(this Quaternion q1)
        {
            Vector4 result;
            result = new Vector4();
            // Normalizes only when W exceeds 1, the case in which acos and the square root below
            // would be out of range.
            if (q1.W > 1)
                q1.Normalize();
            result.W = 2 * (float)Math.Acos(q1.W);
            float s = (float)Math.Sqrt(1 - q1.W * q1.W); // assuming quaternion normalised then w is less than 1, so term always positive.
            // Near a zero rotation s approaches 0 and the axis is undefined, so the raw components
            // are kept instead of dividing by almost nothing.
            if (s < 0.001)
            {
                result.X = q1.X;
                result.Y = q1.Y;
                result.Z = q1.Z;
            }
            else
            {
                result.X = q1.X / s;
                result.Y = q1.Y / s;
                result.Z = q1.Z / s;
            }

            return result;
        }

        /// <summary>
        /// The lower bound is tested first, so the value is returned unchanged only when it lies
        /// within [alpha, beta].
        /// </summary>
        public static float Clamp(this float gamma, float alpha, float beta)
        {
            if (gamma < alpha) return alpha;
            if (gamma > beta) return beta;
            return gamma;
        }

        /// <summary>
        /// Zero counts as positive and gives 1, so the result is never 0.
        /// </summary>
        public static int Sign(this float value)
        {
            return value < 0 ? -1 : 1;
        }

        /// <summary>
        /// NextDouble lies in [0, 1), so the result lies in [min, max).
        /// </summary>
        public static float Between(this Random random, float min, float max)
        {
            return (min + (float)random.NextDouble() * (max - min));
        }

        /// <summary>
        /// Distance to the infinite line through both points; lamda is the projection parameter, 0
        /// at the start and 1 at the end. For point (1,1) on (0,0)-(2,0): c1 = 4, lamda = 0.5, foot
        /// (1,0), distance 1. When the two ends coincide, c1 is 0 and the division yields NaN.
        /// </summary>
        public static float DistanceToLine(this Vector2 point, Vector2 startLinePoint, Vector2 endLinePoint, out float lamda)
        {
            Vector2 v = endLinePoint - startLinePoint;
            Vector2 w = point - startLinePoint;

            float c1 = Vector2.Dot(v, v);
            lamda = Vector2.Dot(w, v / c1);
            return (point - (startLinePoint + lamda * v)).Length();
        }

        public static Vector3 xyz(this Vector4 value) { return new Vector3(value.X, value.Y, value.Z); }

        /// <summary>
        /// Z comes from asin(M31), while X and Y come from atan of entry ratios, with π added when
        /// the sign test shows the cosine-weighted denominator is not positive, choosing the other
        /// half-turn.
        /// </summary>
        public static Vector3 ToEuler(this Matrix m)
        {
            Vector3 ret = Vector3.Zero;

            ret.Z = (float)Math.Asin(m.M31);

            if ((m.M33 * Math.Cos(ret.Z)) > 0)
            {
                ret.X = (float)Math.Atan(-m.M32 / m.M33);
            }
            else
            {
                ret.X = (float)(Math.Atan(-m.M32 / m.M33) + Math.PI);
            }

            if ((m.M11 * Math.Cos(ret.Z)) > 0)
            {
                ret.Y = (float)Math.Atan(-m.M21 / m.M11);
            }
            else
            {
                ret.Y = (float)(Math.Atan(-m.M21 / m.M11) + Math.PI);
            }

            return ret;
        }

        public static void ForEach<T>(this IEnumerable<T> values, Action<T> action)
        {
            foreach (T v in values)
            {
                action(v);
            }
        }

        /// <summary>
        /// The receiver is the weight, so 0.25f.Lerp(0, 8) gives 2.
        /// </summary>
        public static float Lerp(this float t, float v1, float v2) { return MathHelper.Lerp(v1, v2, t); }

        /// <summary>
        /// The value is clamped first, so with range [0, 10], 5 maps to 0.5 and 15 maps to 1.
        /// </summary>
        public static float Normalize(this float value, float min, float max)
        {
            value = MathHelper.Clamp(value, min, max);
            return (value - min) / (max - min);
        }

        /// <summary>
        /// A ref extension, so it changes the caller's variable; it needs an assignable variable,
        /// not a property's returned copy.
        /// </summary>
        public static void SetX(this ref Vector2 v, float x) { v.X = x; }

        public static void SetY(this ref Vector2 v, float y) { v.Y = y; }

        /// <summary>
        /// Returns the angle in radians only when both vectors have unit length, because no
        /// normalization is done here.
        /// </summary>
        public static float Angle(this Vector2 from, Vector2 to) { return (float)Math.Acos(Vector2.Dot(from, to)); }

        public static Vector3 Lerp(this float t, Vector3 v1, Vector3 v2)
        {
            return new Vector3(MathHelper.Lerp(v1.X, v2.X, t),
                                MathHelper.Lerp(v1.Y, v2.Y, t),
                                MathHelper.Lerp(v1.Z, v2.Z, t));
        }

        /// <summary>
        /// Bias curve through (0,0) and (1,1); p = 0.5 makes the denominator 0.5 and returns t
        /// unchanged, while other p values bend the curve.
        /// </summary>
        public static float Bias(this float t, float p) { return (p * t) / (p + ((p + p - 1) * (t - 1))); }

        /// <summary>
        /// Splits at t = 0.5; both branches give 0.5 there, so the curve is continuous, and p = 0.5
        /// again gives the identity.
        /// </summary>
        public static float Gain(this float t, float p)
        {
            if (t < 0.5) return (p * t) / (p + ((p + p - 1) * (t + t - 1)));
            return (p * (t - 1)) / (p - ((p + p - 1) * (t + t - 1))) + 1;
        }

        /// <summary>
        /// Only the vector part is used and W is ignored; below 1e-6 the components are kept as
        /// they are, skipping the sin(a)/a division, which tends to 1.
        /// </summary>
        public static Quaternion Exp(this Quaternion q)
        {
            float a = (float)Math.Sqrt(q.X * q.X + q.Y * q.Y + q.Z * q.Z);
            if (a < 1e-6)
                return new Quaternion(q.X, q.Y, q.Z, (float)Math.Cos(a));
            float coeff = (float)Math.Sin(a) / a;
            return new Quaternion(q.X * coeff, q.Y * coeff, q.Z * coeff,
                (float)Math.Cos(a));
        }

        /// <summary>
        /// Gives a pure quaternion (W = 0) whose vector part is the axis scaled by the half-angle
        /// a; the small-sine branch avoids dividing by sin(a) near zero rotation.
        /// </summary>
        public static Quaternion Ln(this Quaternion q)
        {
            q = Quaternion.Normalize(q);
            float a = (float)Math.Acos(q.W);
            float sina = (float)Math.Sin(a);
            if (sina > 1e-6)
                return new Quaternion(new Vector3(q.X, q.Y, q.Z) * (a / sina), 0);
            return new Quaternion(q.X, q.Y, q.Z, 0);
        }

        /// <summary>
        /// Logarithm of the relative rotation that takes a to b.
        /// </summary>
        public static Quaternion LnDif(this Quaternion a, Quaternion b)
        {
            Quaternion dif = Quaternion.Inverse(a) * b; dif.Normalize();
            return dif.Ln();
        }

        /// <summary>
        /// Builds the squad control point center·exp(-(ln(c⁻¹·before) + ln(c⁻¹·after))/4); e.W
        /// stays 0, and Exp ignores it anyway.
        /// </summary>
        public static Quaternion SquadTangent(this Quaternion center, Quaternion before, Quaternion after)
        {
            Quaternion l1 = center.LnDif(before), l2 = center.LnDif(after);
            Quaternion e = new Quaternion();

            e.X = -0.25f * (l1.X + l2.X);
            e.Y = -0.25f * (l1.Y + l2.Y);
            e.Z = -0.25f * (l1.Z + l2.Z);

            e = center * e.Exp();

            return e;
        }

        public static Vector2 ToVector2(this Point point) { return new Vector2(point.X, point.Y); }

        /// <summary>
        /// m_localizer must already be assigned, or this call has no object to work on.
        /// </summary>
        public static string Localize(this String text) { return m_localizer.GetText(text); }
    }
}
