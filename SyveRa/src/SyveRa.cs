/*
 * Models a cubic Bézier segment, batches sprite quads for OpenGL ES 2.0, and stores a resettable
 * boolean property. SplineData turns its four points into power-basis coefficients. It reads the
 * curve as y over x by solving the cubic x(t) = time, and it can also evaluate points by de
 * Casteljau and unit tangents. For BelbedorSpriteBatcher, Initialize builds the shader program
 * once. Each frame then calls Begin, then GetBatchItemIndexForTexture and SetSpriteBatchItem for
 * each sprite, then DrawBatch, which issues one indexed draw per texture batch and recycles the
 * batches. BoolProperty reads its value from an XML "value" attribute or a string and can return
 * to its initial value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SyveRa;
using System.Linq;
using System.Xml.Linq;

namespace SyveRa
{
    /// <summary>
    /// A Bez-Spline Segment
    /// </summary>
    public class SplineData
    {
        /// <summary>
        /// Bounding-box fields exposed by Max and Min. GetMinMax writes to its ref arguments and
        /// never to these, so they hold whatever a caller assigned, and zero after construction.
        /// </summary>
        private Vector2 max;
        private Vector2 min;
        /// <summary>
        /// Power-basis coefficients filled by CalcPolynoms so that point(t) = a·t³ + b·t² + c·t + d
        /// for t in 0..1. They go stale when the points change until CalcPolynoms runs again, and
        /// Clone copies them as they are.
        /// </summary>
        public Vector2 a;
        public Vector2 b;
        public Vector2 c;
        public Vector2 d;
        /// <summary>
        /// The C1, NonWeighted, AutoSmooth and TangentLength settings are only stored and copied by
        /// Clone; none of the curve calculations here read them.
        /// </summary>
        private bool startC1;
        private bool endC1;
        private double startTangentLength;
        private double endTangentLength;

        public Vector2 Max
        {
            get { return max; }
            set { max = value; }
        }
        public Vector2 Min
        {
            get { return min; }
            set { min = value; }
        }
        public Vector2 StartP
        {
            get { return startP; }
            set { startP = value; }
        }
        public Vector2 EndP
        {
            get { return endP; }
            set { endP = value; }
        }
        public Vector2 StartCP
        {
            get { return startCP; }
            set { startCP = value; }
        }
        public Vector2 EndCP
        {
            get { return endCP; }
            set { endCP = value; }
        }
        public bool StartC1
        {
            get { return startC1; }
            set { startC1 = value; }
        }
        public bool EndC1
        {
            get { return endC1; }
            set { endC1 = value; }
        }
        public bool StartNonWeighted
        {
            get { return startNonWeigthed; }
            set { startNonWeigthed = value; }
        }
        public bool EndNonWeighted
        {
            get { return endNonWeighted; }
            set { endNonWeighted = value; }
        }
        public bool StartAutoSmooth
        {
            get { return startAutoSmooth; }
            set { startAutoSmooth = value; }
        }
        public bool EndAutoSmooth
        {
            get { return endAutoSmooth; }
            set { endAutoSmooth = value; }
        }
        public double StartTangentLength
        {
            get { return startTangentLength; }
            set { startTangentLength = value; }
        }
        public double EndTangentLength
        {
            get { return endTangentLength; }
            set { endTangentLength = value; }
        }
        /// <summary>
        /// Computes the axis-aligned box of the four control points, starting from startP and
        /// widening per axis. A Bézier curve lies inside the convex hull of its control points, so
        /// the box always contains the curve but may be larger. For example, with both control
        /// points above the endpoints the top edge sits higher than the curve's peak.
        /// </summary>
        public void GetMinMax(ref Vector2 min, ref Vector2 max)
        {
            min = startP;
            max = startP;

            if (startCP.X < min.X) min.X = startCP.X;
            if (startCP.Y < min.Y) min.Y = startCP.Y;
            if (endCP.X < min.X) min.X = endCP.X;
            if (endCP.Y < min.Y) min.Y = endCP.Y;
            if (endP.X < min.X) min.X = endP.X;
            if (endP.Y < min.Y) min.Y = endP.Y;

            if (startCP.X > max.X) max.X = startCP.X;
            if (startCP.Y > max.Y) max.Y = startCP.Y;
            if (endCP.X > max.X) max.X = endCP.X;
            if (endCP.Y > max.Y) max.Y = endCP.Y;
            if (endP.X > max.X) max.X = endP.X;
            if (endP.Y > max.Y) max.Y = endP.Y;
        }

        /// <summary>
        /// The curve's defining points: startP and endP are the ends at t = 0 and t = 1, while
        /// startCP and endCP are the inner control points. All start at (0,0).
        /// </summary>
        Vector2 startP = new Vector2();
        Vector2 endP = new Vector2();
        Vector2 startCP = new Vector2();
        Vector2 endCP = new Vector2();

        bool startNonWeigthed = true;
        bool endNonWeighted = true;
        bool startAutoSmooth = true;
        bool endAutoSmooth = true;

        /// <summary>
        /// All four boolean flags start true, two here and two in field initializers; points,
        /// coefficients and tangent lengths start at zero.
        /// </summary>
        public SplineData()
        {
            startC1 = true;
            endC1 = true;
            max = new Vector2();
            min = new Vector2();
        }

        /// <summary>
        /// Copies points, flags, tangent lengths and coefficients a–d into a new segment. Max and
        /// Min are not copied and stay at zero in the copy.
        /// </summary>
        public SplineData Clone()
        {
            SplineData result = new SplineData();
            result.startC1 = startC1;
            result.endC1 = endC1;
            result.startP = startP;
            result.startCP = startCP;
            result.endP = endP;
            result.endCP = endCP;

            result.startAutoSmooth = startAutoSmooth;
            result.startTangentLength = startTangentLength;
            result.startNonWeigthed = startNonWeigthed;
            result.endAutoSmooth = endAutoSmooth;
            result.endTangentLength = endTangentLength;
            result.endNonWeighted = endNonWeighted;

            result.a = a;
            result.b = b;
            result.c = c;
            result.d = d;
            result.Tesselate();
            return result;
        }

        /// <summary>
        /// Expands the Bernstein form into powers of t. Example on X for points at x = 0, 1, 2, 3:
        /// a = 0 + 3 - 6 + 3 = 0, b = 0 - 6 + 6 = 0, c = 3 and d = 0, so x(t) = 3t.
        /// </summary>
        public void CalcPolynoms()
        {
            Vector2 p0 = startP;
            Vector2 p1 = startCP;
            Vector2 p2 = endCP;
            Vector2 p3 = endP;

            a.X = -p0.X + 3.0f * p1.X - 3.0f * p2.X + p3.X;
            a.Y = -p0.Y + 3.0f * p1.Y - 3.0f * p2.Y + p3.Y;

            b.X = 3.0f * p0.X - 6.0f * p1.X + 3.0f * p2.X;
            b.Y = 3.0f * p0.Y - 6.0f * p1.Y + 3.0f * p2.Y;

            c.X = -3.0f * p0.X + 3.0f * p1.X;
            c.Y = -3.0f * p0.Y + 3.0f * p1.Y;

            d.X = p0.X;
            d.Y = p0.Y;
        }

        /// <summary>
        /// Overload that discards the curve parameter found for the given x.
        /// </summary>
        public float EvaluateAtTime(float time)
        {
            float t = 0;
            return EvaluateAtTime(time, ref t);
        }
        /// <summary>
        /// Ignores the control points and interpolates Y linearly between the endpoints by how far
        /// time lies along their X span. For example, startP (0,10), endP (4,30) and time 1 give
        /// fraction 0.25 and result 15. Lerp does not clamp, so times outside the span extrapolate.
        /// </summary>
        public float EvaluateAtTimeLinear(float time)
        {
            return MathHelper.Lerp(startP.Y, endP.Y, (time - startP.X) / (endP.X - startP.X));
        }
        /// <summary>
        /// Treats the segment as a function y(x): it solves x(t) - time = 0 for t, then evaluates y
        /// at that t. The coefficients are recomputed on each call, so point changes take effect
        /// without a separate CalcPolynoms. Example with x(t) = 3t and time 1.5: SolveCubic gets a
        /// = b = 0, c = 3 and d = -1.5, returns t0 = 0.5, and the result is y(0.5).
        /// </summary>
        public float EvaluateAtTime(float time, ref float t)
        {
            CalcPolynoms();

            CubicSolution solution = CubicSolution.ONE;

            double t0, t1, t2;
            // Subtracting time from d turns the x polynomial into an equation whose roots are the
            // t values where x equals time.
            SolveCubic(a.X, b.X, c.X, d.X - time, out solution, out t0, out t1, out t2);

            double dist0, dist1, root;

            // With several real roots, the first one inside 0..1 is taken. The ref t output is
            // assigned only in this branch, so in the one-root case the caller's t keeps its
            // previous value.
            if (solution == CubicSolution.THREE)
            {
                if (t0 >= 0.0 && t0 <= 1.0)
                    root = t0;
                else if (t1 >= 0.0 && t1 <= 1.0)
                    root = t1;
                else if (t2 >= 0.0 && t2 <= 1.0)
                    root = t2;
                else
                {
                    // No root lies in 0..1, so the endpoint (0 or 1) nearest to any root is
                    // chosen, and a tie keeps the earlier choice. Example with roots -0.2, 1.5 and
                    // 3: the smallest distance is 0.2, from -0.2 to 0, so root becomes 0.
                    dist1 = Math.Abs(0.0 - t0);
                    root = 0.0;
                    dist0 = Math.Abs(1.0 - t0);
                    if (dist0 < dist1)
                    {
                        dist1 = dist0;
                        root = 1.0;
                    }
                    dist0 = Math.Abs(0.0 - t1);
                    if (dist0 < dist1)
                    {
                        dist1 = dist0;
                        root = 0.0;
                    }
                    dist0 = Math.Abs(1.0 - t1);
                    if (dist0 < dist1)
                    {
                        dist1 = dist0;
                        root = 1.0;
                    }
                    dist0 = Math.Abs(0.0 - t2);
                    if (dist0 < dist1)
                    {
                        dist1 = dist0;
                        root = 0.0;
                    }
                    dist0 = Math.Abs(1.0 - t2);
                    if (dist0 < dist1)
                    {
                        dist1 = dist0;
                        root = 1.0;
                    }
                }
                t0 = root;
                t = (float)root;
            }
            // Evaluates the Y polynomial at t0. In the one-root case t0 is used as SolveCubic
            // returned it, even outside 0..1.
            double result = a.Y * t0 * t0 * t0 + b.Y * t0 * t0 + c.Y * t0 + d.Y;
            return (float)result;
        }

        /// <summary>
        /// Sign-preserving real cube root. Math.Pow returns NaN for a negative base with a
        /// fractional exponent, so the magnitude is rooted and the sign restored; for example, -8
        /// gives -2.
        /// </summary>
        public double Root3(double value)
        {
            // first we find the cubic root of the absolute value
            // we do this because the poor things don't like negative numbers

            // then, if our OLD value is lower than zero,
            // return it's negative form
            // ...otherwise, we can return normally

            if (value < 0.0)
                return -Math.Pow(Math.Abs(value), (1.0 / 3.0));
            else
                return Math.Pow(value, (1.0 / 3.0));
        }
        /// <summary>
        /// Shape of SolveCubic's result. THREE means t0, t1 and t2 all carry roots, possibly
        /// repeated; ONE means only t0 does; SAME marks a triple root.
        /// </summary>
        public enum CubicSolution
        {
            THREE,
            ONE,
            SAME,
        }
        /// <summary>
        /// Cardan's method on the depressed cubic. When a is zero the quadratic or linear equation
        /// is solved directly instead. p and q
        /// are the coefficients after substituting x = y - b/(3a).
        /// </summary>
        public void SolveCubic(double a, double b, double c, double d, out CubicSolution solution, out double t0, out double t1, out double t2)
        {
            // Degenerate cubic. When b is also zero the equation is linear, c·t + d = 0, so t0 =
            // -d/c.
            if (a == 0.0)
            {
                if (b == 0.0)
                {
                    solution = CubicSolution.ONE;
                    t0 = -d / c;
                    t1 = 0.0;
                    t2 = 0.0;
                    return;
                }
                // Quadratic formula. Both roots are reported as THREE, with t2 repeating t1, so
                // the caller's 0..1 scan sees both. A negative c² - 4bd makes the square root NaN.
                double sq = Math.Sqrt(c * c - 4.0 * b * d);
                solution = CubicSolution.THREE;
                t0 = (-c + sq) / (2.0 * b);
                t1 = (-c - sq) / (2.0 * b);
                t2 = t1;
                return;
            }

            // Depressed-cubic coefficients after x = y - b/(3a), giving y³ + p·y + q = 0. Example
            // for x³ - 6x² + 11x - 6, whose roots are 1, 2 and 3: p = (33 - 36)/3 = -1 and q =
            // (-432 + 594 - 162)/27 = 0.
            double p = (3.0 * (c / a) - ((b * b) / (a * a))) / 3.0;

            double q = ((2.0 * (b * b * b) / (a * a * a)) - 9.0 * b * c / (a * a) + 27.0 * d / a) / 27.0;

            // The descriminant formula: D = (Q/2)^2 + (P/3)^3
            double disc = (q * q / 4.0) + ((p * p * p) / 27.0);

            // p and q both zero means the cubic is a(x - r)³ with d/a = -r³, so the triple root is
            // -cbrt(d/a).
            if (disc == 0.0 && q == 0.0 && disc == 0.0)
            {
                solution = CubicSolution.SAME;
                t0 = Root3(d / a) * -1.0;
                t1 = t0;
                t2 = t0;
            }

            // Hmm.. Discriminant > 0 -> One real solution
            if (disc > 0)
            {
                // Positive discriminant: Cardano's formula gives one real root, cbrt(-q/2 + √D) +
                // cbrt(-q/2 - √D), shifted back by -b/(3a). t1 and t2 are zeroed.
                solution = CubicSolution.ONE;
                double u = -(q / 2.0) + Math.Sqrt(disc);
                double k = Root3(u);
                double v = -(q / 2.0) - Math.Sqrt(disc);
                double l = Root3(v);
                t0 = k + l - ((b) / (3.0 * a));
                t1 = 0.0;
                t2 = 0.0;
                return;
            }

            // Three real solutions
            solution = CubicSolution.THREE;
            // Trigonometric form for a non-positive discriminant. rootD = √(q²/4 - D) = √(-p³/27),
            // the angle is acos(-q/(2·rootD)), and the three roots lie 120° apart. For the example
            // above, D = -1/27, rootD ≈ 0.19245, its cube root ≈ 0.57735 and the angle is π/2.
            // That gives t0 = 2·0.57735·cos(π/6) + 2 = 3, t1 = -0.57735·(0.866 + 0.866) + 2 = 1
            // and t2 = 2.
            double rootD = Math.Sqrt((q * q) / 4.0 - disc);
            double cubRootD = Root3(rootD);
            double angle = Math.Acos(-(q / (2.0 * rootD)));
            double minusCubeRootD = cubRootD * -1.0; // Just to make my life easier ;)
            double cosAngle = Math.Cos(angle / 3.0);
            double sqrtTimeSin = Math.Sqrt(3.0) * Math.Sin(angle / 3.0);
            double divB = (b / (3.0 * a)) * -1.0;

            // Solution one
            t0 = 2.0 * cubRootD * Math.Cos(angle / 3.0) - b / (3.0 * a);

            // Equals 2·cbrt(rootD)·cos((angle ± 2π)/3) + divB, expanded with the angle-sum
            // identity: cos 120° = -½ and sin 120° = √3/2.
            t1 = minusCubeRootD * (cosAngle + sqrtTimeSin) + divB;

            t2 = minusCubeRootD * (cosAngle - sqrtTimeSin) + divB;
        }

        public void Tesselate()
        {
        }

        public Vector2 FindNearestPoint(Vector2 probe, ref float dist, ref float t)
        {
            throw new Exception("Not Implemeted: FindNearestPoint");
        }

        /// <summary>
        /// De Casteljau evaluation: each level linearly interpolates neighbouring points at t, and
        /// after three levels one point remains, the curve point. Example with points (0,0), (0,1),
        /// (1,1), (1,0) at t = 0.5: first (0,0.5), (0.5,1), (1,0.5); then (0.25,0.75), (0.75,0.75);
        /// then (0.5,0.75). It doesn't use the a–d coefficients, so no CalcPolynoms call is needed
        /// first.
        /// </summary>
        public Vector2 Evaluate(float t)
        {
            int order = 3;
            Vector2[] points;
            Vector2[] left = null;
            Vector2[] right = null;
            Vector2[,] vertices = new Vector2[6, 6];

            points = new Vector2[4];
            points[0] = startP;
            points[1] = startCP;
            points[2] = endCP;
            points[3] = endP;

            for (int j = 0; j <= order; j++)
                vertices[0, j] = points[j];

            for (int i = 1; i <= order; i++)
            {
                for (int j = 0; j <= order - i; j++)
                {
                    vertices[i, j].X = (float)(1f - t) * vertices[i - 1, j].X + t * vertices[i - 1, j + 1].X;
                    vertices[i, j].Y = (float)(1f - t) * vertices[i - 1, j].Y + t * vertices[i - 1, j + 1].Y;
                }
            }

            if (left != null)
                for (int j = 0; j <= order; j++)
                    left[j] = vertices[j, 0];

            if (right != null)
                for (int j = 0; j <= order; j++)
                    right[j] = vertices[order - j, j];

            return vertices[order, 0];
        }

        /// <summary>
        /// Derivative B'(t) = 3a·t² + 2b·t + c built straight from the points, where A, B and C
        /// equal 3a, 2b and c from CalcPolynoms, then scaled to unit length. Example with the
        /// points above at t = 0.5: A = (-6,0), B = (6,-6) and C = (0,3), giving (1.5,0) and the
        /// unit tangent (1,0) at the peak.
        /// </summary>
        public Vector2 GetTangent(float t)
        {
            Vector2 A = -3 * startP + 9 * startCP - 9 * endCP + 3 * endP;
            Vector2 B = 6 * startP - 12 * startCP + 6 * endCP;
            Vector2 C = -3 * startP + 3 * startCP;

            Vector2 newtX = A * (t * t) + B * t + C;
            newtX *= (float)(1.0 / Math.Sqrt(newtX.X * newtX.X + newtX.Y * newtX.Y));

            return newtX;
        }
    }

    /// <summary>
    /// The aim of this class is to batch multiple sprites using the same texture
    /// in a unique OpenGL call.
    /// </summary>
    public class BelbedorSpriteBatcher
    {
        /// <summary>
        /// Starting capacity of m_items. GetBatchItemIndexForTexture doubles the array when full,
        /// so the 2049th sprite grows it to 4096.
        /// </summary>
        const int m_maxSprites = 2048;
        
        // Batching vars
        BlendState m_blendState;
        /// <summary>
        /// Sort mode from Begin. It decides how GetBatchItemIndexForTexture and CreateTextureBatch
        /// group and order batches, while DrawBatch's own sortMode argument only decides whether
        /// items inside a batch are sorted.
        /// </summary>
        SpriteSortMode m_sortMode;
        /// <summary>
        /// The current frame's batches in draw order, each listing indices into m_items. DrawBatch
        /// empties this list and moves every batch to _freeTextureBatchItemQueue, which
        /// CreateTextureBatch takes from before allocating.
        /// </summary>
        readonly List<TextureBatchStruct> m_textureBatchList;
        readonly Queue<TextureBatchStruct> _freeTextureBatchItemQueue;
        /// <summary>
        /// The blend state SetGL20Batch applies. InitGL20 sets it and each DrawBatch call
        /// overwrites it.
        /// </summary>
        BlendState _blendState;

        [Inject]
        public IGraphicsDeviceWrapper m_graphicsWrapper { private get; set; }        
        [Inject]
        public ISystemInfo m_systemInfo { private get; set; }
        /// <summary>
        /// Next free slot in m_items. Begin resets it to zero, so indices are meaningful only
        /// within one Begin/DrawBatch cycle.
        /// </summary>
        int m_itemCount;
        SpriteBatchItem[] m_items;
        Matrix _matrix = Matrix.Identity;
        SamplerState _samplerState;
        DepthStencilState _depthStencilState;
        RasterizerState _rasterizerState;

        int program;
        /// <summary>
        /// Pinned handles keep the vertex and index arrays at fixed addresses. The GL attribute
        /// pointers and DrawElements read those addresses directly rather than buffer objects.
        /// </summary>
        GCHandle _vertexHandle;
        GCHandle _indexHandle;
        VertexPosition2ColorTexture[] _vertexArray;
        ushort[] _index;

        /// <summary>
        /// Attribute locations bound to the shader inputs in InitGL20; a change takes effect only
        /// if made before Initialize.
        /// </summary>
        public int attributePosition = 0;
        public int attributeTexCoord = 1;
        public int attributeTint = 2;

        /// <summary>
        /// Pre-fills the free-batch queue and sizes the vertex and index arrays for
        /// prebuildBatchItems quads, at four vertices and six indices per quad.
        /// </summary>
        public BelbedorSpriteBatcher(int prebuildTextureBatchs, int prebuildBatchItems)
        {
            m_textureBatchList = new List<TextureBatchStruct>(prebuildTextureBatchs);
            _freeTextureBatchItemQueue = new Queue<TextureBatchStruct>(prebuildTextureBatchs);
            m_items = new SpriteBatchItem[m_maxSprites];

            for (int i = 0; i < prebuildTextureBatchs; i++)
            {
                TextureBatchStruct item = new TextureBatchStruct();
                item.items = new List<int>(prebuildBatchItems);
                _freeTextureBatchItemQueue.Enqueue(item);
            }

            _vertexArray = new VertexPosition2ColorTexture[4 * prebuildBatchItems];
            _index = new ushort[6 * prebuildBatchItems];

            _vertexHandle = GCHandle.Alloc(_vertexArray, GCHandleType.Pinned);
            _indexHandle = GCHandle.Alloc(_index, GCHandleType.Pinned);

            // Index pattern for quad k: vertices 4k..4k+3 are TL, TR, BL and BR, the order
            // DrawBatch writes them, forming triangles TL-TR-BL and TR-BR-BL. For example, quad 1
            // gets 4, 5, 6, 5, 7, 6.
            for (int y = 0; y < prebuildBatchItems; y++)
            {
                _index[y * 6] = (ushort)(y * 4);
                _index[y * 6 + 1] = (ushort)(y * 4 + 1);
                _index[y * 6 + 2] = (ushort)(y * 4 + 2);
                _index[y * 6 + 3] = (ushort)(y * 4 + 1);
                _index[y * 6 + 4] = (ushort)(y * 4 + 3);
                _index[y * 6 + 5] = (ushort)(y * 4 + 2);
            }
        }

        /// <summary>
        /// Must run once with a current GL context before DrawBatch, which uses the program created
        /// here.
        /// </summary>
        public void Initialize()
        {
            InitGL20();
        }

        /// <summary>
        /// Compiles both shaders, binds attribute locations, links, and sets default states. The
        /// vertex shader maps positions already scaled to 0..1 into clip space with y flipped: x =
        /// 0.5 becomes 0, and y = 0 becomes +1 at the top. The fragment shader multiplies the texel
        /// by the per-vertex tint.
        /// </summary>
        private void InitGL20()
        {
            string vertexShader =
                " //uniform mat4 uMVPMatrix;\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\tattribute vec4 aPosition;\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\tattribute vec4 aTint;\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\tattribute vec2 aTexCoord;\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\tvarying vec2 vTexCoord;\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\tvarying vec4 vTint;\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\tvoid main()\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\t{\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\t\tvTexCoord = aTexCoord;\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\t\tvTint = aTint;\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\t\t//vTint = vec4(1.0, 1.0, 1.0, 1.0);\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\t\tgl_Position = aPosition;\r\n" +
                        "    gl_Position.x = (aPosition.x * 2.0) - 1.0;\r\n" +
                        "    gl_Position.y = -((aPosition.y * 2.0) - 1.0);\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\t}";

            string fragmentShader =
                "precision mediump float;\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\tvarying vec2 vTexCoord;\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\tvarying vec4 vTint;\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\tuniform sampler2D sTexture;\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\tvoid main()\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\t{\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\t\tvec4 baseColor = texture2D(sTexture, vTexCoord);\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\t\tgl_FragColor = baseColor * vTint;\r\n" +
                        "\t\t\t\t\t\t\t\t\t\t\t}";

            int vertexShaderHandle = LoadShader(OpenTK.Graphics.ES20.All.VertexShader, vertexShader);
            int fragmentShaderHandle = LoadShader(OpenTK.Graphics.ES20.All.FragmentShader, fragmentShader);

            // Create the program object
            program = OpenTK.Graphics.ES20.GL.CreateProgram();

            if (program == 0)
            {
                throw new Exception("Unable to create program");
            }

            // Shaders are attached and attribute locations bound before LinkProgram, because
            // glBindAttribLocation only takes effect at the next link.
            OpenTK.Graphics.ES20.GL.AttachShader(program, vertexShaderHandle);
            OpenTK.Graphics.ES20.GL.AttachShader(program, fragmentShaderHandle);

            // Bind attributes
            OpenTK.Graphics.ES20.GL.BindAttribLocation(program, attributePosition, "aPosition");
            OpenTK.Graphics.ES20.GL.BindAttribLocation(program, attributeTexCoord, "aTexCoord");
            OpenTK.Graphics.ES20.GL.BindAttribLocation(program, attributeTint, "aTint");

            // Link the program
            OpenTK.Graphics.ES20.GL.LinkProgram(program);

            int linked = 0;

            OpenTK.Graphics.ES20.GL.GetProgram(program, OpenTK.Graphics.ES20.All.LinkStatus, out linked);

            // On link failure the program is deleted on both branches and an exception is thrown.
            if (linked == 0)
            {
                int infoLen = 0;

                OpenTK.Graphics.ES20.GL.GetProgram(program, OpenTK.Graphics.ES20.All.InfoLogLength, out infoLen);

                if (infoLen > 1)
                {
                    OpenTK.Graphics.ES20.GL.DeleteProgram(program);
                }
                else
                {
                    OpenTK.Graphics.ES20.GL.DeleteProgram(program);
                }

                throw new Exception("Unable to link program");
            }

            // Default GL states. _blendState is later replaced by the argument of each DrawBatch
            // call.
            _blendState = BlendState.AlphaBlend;
            _depthStencilState = DepthStencilState.None;
            _samplerState = SamplerState.LinearClamp;
            _rasterizerState = RasterizerState.CullCounterClockwise;
        }

        /// <summary>
        /// Creates, compiles and returns a shader handle of the given type. It throws
        /// InvalidOperationException if creation or compilation fails, deleting the shader in the
        /// compile case.
        /// </summary>
        private int LoadShader(OpenTK.Graphics.ES20.All type, string source)
        {
            int shader = OpenTK.Graphics.ES20.GL.CreateShader(type);

            if (shader == 0)
            {
                throw new InvalidOperationException(String.Format("Unable to create shader: {0}", OpenTK.Graphics.ES20.GL.GetError()));
            }

            int length = 0;

            OpenTK.Graphics.ES20.GL.ShaderSource(shader, 1, new string[] { source }, (int[])null);
            OpenTK.Graphics.ES20.GL.CompileShader(shader);

            int compiled = 0;

            OpenTK.Graphics.ES20.GL.GetShader(shader, OpenTK.Graphics.ES20.All.CompileStatus, out compiled);

            if (compiled == 0)
            {
                length = 0;
                OpenTK.Graphics.ES20.GL.GetShader(shader, OpenTK.Graphics.ES20.All.InfoLogLength, out length);

                if (length > 0)
                {
                    StringBuilder infoLog = new StringBuilder(length);

                    OpenTK.Graphics.ES20.GL.GetShaderInfoLog(shader, length, out  length, infoLog);
                }

                OpenTK.Graphics.ES20.GL.DeleteShader(shader);
                throw new InvalidOperationException("Unable to compile shader of type : " + type.ToString());
            }

            return shader;
        }

        /// <summary>
        /// Applies per-draw GL state. Blending is first disabled, then re-enabled only for
        /// NonPremultiplied, AlphaBlend or Additive, so any other BlendState draws opaque.
        /// AlphaBlend uses One/OneMinusSrcAlpha, which expects colors premultiplied by alpha.
        /// </summary>
        private void SetGL20Batch()
        {
            OpenTK.Graphics.ES20.GL.Disable(OpenTK.Graphics.ES20.All.Blend);

            if (_blendState == BlendState.NonPremultiplied)
            {
                OpenTK.Graphics.ES20.GL.BlendFunc(OpenTK.Graphics.ES20.All.SrcAlpha, OpenTK.Graphics.ES20.All.OneMinusSrcAlpha);
                OpenTK.Graphics.ES20.GL.Enable(OpenTK.Graphics.ES20.All.Blend);
                OpenTK.Graphics.ES20.GL.BlendEquation(OpenTK.Graphics.ES20.All.FuncAdd);
            }

            if (_blendState == BlendState.AlphaBlend)
            {
                OpenTK.Graphics.ES20.GL.BlendFunc(OpenTK.Graphics.ES20.All.One, OpenTK.Graphics.ES20.All.OneMinusSrcAlpha);
                OpenTK.Graphics.ES20.GL.Enable(OpenTK.Graphics.ES20.All.Blend);
                OpenTK.Graphics.ES20.GL.BlendEquation(OpenTK.Graphics.ES20.All.FuncAdd);
            }

            if (_blendState == BlendState.Additive)
            {
                OpenTK.Graphics.ES20.GL.BlendFunc(OpenTK.Graphics.ES20.All.SrcAlpha, OpenTK.Graphics.ES20.All.One);
                OpenTK.Graphics.ES20.GL.Enable(OpenTK.Graphics.ES20.All.Blend);
                OpenTK.Graphics.ES20.GL.BlendEquation(OpenTK.Graphics.ES20.All.FuncAdd);
            }

            // Clockwise triangles count as front-facing and culling is on, so with GL's default
            // back-face culling only quads that reach the screen clockwise are drawn.
            OpenTK.Graphics.ES20.GL.FrontFace(OpenTK.Graphics.ES20.All.Cw);
            OpenTK.Graphics.ES20.GL.Enable(OpenTK.Graphics.ES20.All.CullFace);

            OpenTK.Graphics.ES20.GL.UseProgram(program);

            OpenTK.Graphics.ES20.GL.EnableVertexAttribArray(attributePosition);
            OpenTK.Graphics.ES20.GL.EnableVertexAttribArray(attributeTint);
            OpenTK.Graphics.ES20.GL.EnableVertexAttribArray(attributeTexCoord);

            // Interleaved vertex layout read through the pinned array: position as 2 floats at
            // byte 0, tint as 4 floats at byte 8, and texture coordinates as 2 floats at byte 24.
            // These pointers hold the array's current address, so they must be set again whenever
            // the array is replaced.
            int stride = VertexPosition2ColorTexture.GetSize();
            OpenTK.Graphics.ES20.GL.VertexAttribPointer(attributePosition, 2, OpenTK.Graphics.ES20.All.Float, false, stride, _vertexHandle.AddrOfPinnedObject());
            OpenTK.Graphics.ES20.GL.VertexAttribPointer(attributeTint, 4, OpenTK.Graphics.ES20.All.Float, false, stride, (IntPtr)((long)_vertexHandle.AddrOfPinnedObject() + 8));
            OpenTK.Graphics.ES20.GL.VertexAttribPointer(attributeTexCoord, 2, OpenTK.Graphics.ES20.All.Float, false, stride, (IntPtr)((long)_vertexHandle.AddrOfPinnedObject() + 24));
        }

        /// <summary>
        /// Starts a frame by storing the blend and sort mode and restarting item numbering. The
        /// batch list is not cleared here; DrawBatch clears it.
        /// </summary>
        public void Begin(BlendState blendState, SpriteSortMode sortMode)
        {
            m_blendState = blendState;
            m_sortMode = sortMode;
            m_itemCount = 0;
        }

        /// <summary>
        /// One texture's batch: the texture plus the m_items indices that use it. Batches are
        /// reused through the free queue.
        /// </summary>
        internal class TextureBatchStruct
        {
            public BelbedorTexture2D texture;
            public List<int> items;            
        }

        /// <summary>
        /// Reserves the next slot in m_items, which starts with m_maxSprites slots and grows when
        /// full, and files it
        /// under a batch. In sorted modes any batch with the same GL texture is reused. Deferred
        /// mode only extends the last batch, so the submission order across textures is kept.
        /// </summary>
        public int GetBatchItemIndexForTexture(BelbedorTexture2D texture)
        {
            // Calculate sprite to render in this batch
            int spriteIndex = m_itemCount++;
            // The array grows before any batch refers to the new index, so SetSpriteBatchItem can
            // store at it.
            if (spriteIndex >= m_items.Length)
                Array.Resize(ref m_items, m_items.Length * 2);

            // Sorted modes match by GL texture handle across all batches, so sprites of one
            // texture share a draw even when submitted apart. Deferred mode compares only with the
            // last batch, so textures A, B, A yield three batches and keep submission order.
            if (m_sortMode != SpriteSortMode.Deferred)
            {
                foreach (TextureBatchStruct tbatchita in m_textureBatchList)
                {
                    if (tbatchita.texture.Texture.glTexture == texture.Texture.glTexture)
                    {
                        // Add item to texture batch
                        tbatchita.items.Add(spriteIndex);
                        return spriteIndex;
                    }
                }
            }
            else
            {
                if (m_textureBatchList.Count > 0 && m_textureBatchList[m_textureBatchList.Count - 1].texture.Texture.glTexture == texture.Texture.glTexture)
                {
                    // Add item to texture batch
                    m_textureBatchList[m_textureBatchList.Count - 1].items.Add(spriteIndex);
                    return spriteIndex;
                }
            }

            // Crear TextureBatch
            TextureBatchStruct tb = CreateTextureBatch(texture);
            tb.items.Add(spriteIndex);

            return spriteIndex;
        }

        /// <summary>
        /// Stores the sprite at an index returned by GetBatchItemIndexForTexture in the current
        /// frame; only such indices are guaranteed to exist in m_items.
        /// </summary>
        public void SetSpriteBatchItem(SpriteBatchItem item, int index)
        {
            m_items[index] = item;
        }

        /// <summary>
        /// Takes a batch from the free queue or allocates one. In sorted modes it goes before the
        /// first batch whose texture LayerDepth is greater, which keeps depths ascending with equal
        /// depths in arrival order; for example, depths 0.1 and 0.5 plus a new 0.3 become 0.1, 0.3,
        /// 0.5. Deferred mode appends.
        /// </summary>
        private TextureBatchStruct CreateTextureBatch(BelbedorTexture2D texture)
        {
            TextureBatchStruct tbatch;

            if (_freeTextureBatchItemQueue.Count > 0)
            {
                tbatch = _freeTextureBatchItemQueue.Dequeue();
            }
            else
            {
                tbatch = new TextureBatchStruct();
                tbatch.items = new List<int>();
            }

            tbatch.texture = texture;

            // Insert batch according to LayerDepth
            if (m_sortMode != SpriteSortMode.Deferred)
            {
                int index = 0;
                foreach (TextureBatchStruct tbatchi in m_textureBatchList)
                {
                    if (tbatchi.texture.LayerDepth > tbatch.texture.LayerDepth)
                    {
                        m_textureBatchList.Insert(index, tbatch);
                        return tbatch;
                    }

                    index++;
                }
            }

            m_textureBatchList.Add(tbatch);
            return tbatch;
        }

        /// <summary>
        /// List.Sort comparison that orders item indices by ascending Depth of the stored sprites.
        /// </summary>
        private Int32 CompareDepth(Int32 a, Int32 b)
        {
            if (m_items[a].Depth < m_items[b].Depth)
                return -1;
            if (m_items[a].Depth == m_items[b].Depth)
                return 0;

            return 1;
        }

        /// <summary>
        /// Draws batches in list order. For each batch it grows the arrays if too many quads, may
        /// sort the items, binds the texture to unit 0, copies each sprite's four vertices scaled
        /// by screen size, and issues one DrawElements. With nothing queued it returns before
        /// touching GL state.
        /// </summary>
        public void DrawBatch(BlendState blendState, SpriteSortMode sortMode)
        {
            if (m_textureBatchList.Count == 0)
            {
                return;
            }

            _blendState = blendState;

            // Prepare OpenGL to render sprites
            SetGL20Batch();

            // Handy variables
            int start;
            int end;
            int gltexture;
            int textureIndex;

            // For every Texture to be rendered
            foreach (TextureBatchStruct textureBatch in m_textureBatchList)
            {
                start = 0;
                end = 0;

                // Replacing the arrays moves the pinned memory, so SetGL20Batch runs again to
                // point the attributes at the new address.
                if (textureBatch.items.Count * 4 > _vertexArray.Length)
                {
                    ExpandVertexArray(textureBatch.items.Count);
                    SetGL20Batch();
                }

                // Sorting happens only within this batch; the order between batches was fixed when
                // they were created.
                if (sortMode == SpriteSortMode.FrontToBack || sortMode == SpriteSortMode.BackToFront)
                {
                    textureBatch.items.Sort(CompareDepth);
                }

                gltexture = textureBatch.texture.Texture.glTexture;
                OpenTK.Graphics.ES20.GL.ActiveTexture(OpenTK.Graphics.ES20.All.Texture0);
                OpenTK.Graphics.ES20.GL.BindTexture(OpenTK.Graphics.ES20.All.Texture2D, gltexture);
                // The sampler uniform is pointed at texture unit 0, matching the ActiveTexture
                // call above.
                textureIndex = OpenTK.Graphics.ES20.GL.GetUniformLocation(program, "sTexture");

                if (textureIndex != -1)
                {
                    OpenTK.Graphics.ES20.GL.Uniform1(textureIndex, 0);
                }

                SamplerStateActivator.Activate(_samplerState);

                // For every item to be rendered
                foreach (int itemI in textureBatch.items)
                {
                    // Vertices go in TL, TR, BL, BR order to match the index pattern. Dividing by
                    // the screen size gives 0..1 coordinates; for example, x = 400 on an 800-wide
                    // screen becomes 0.5, which the shader maps to 0. end counts vertices and
                    // restarts at zero for each batch.
                    _vertexArray[end] = m_items[itemI].vertexTL;
                    _vertexArray[end].Position = _vertexArray[end].Position / m_systemInfo.ScreenSize;
                    end++;
                    _vertexArray[end] = m_items[itemI].vertexTR;
                    _vertexArray[end].Position = _vertexArray[end].Position / m_systemInfo.ScreenSize;
                    end++;
                    _vertexArray[end] = m_items[itemI].vertexBL;
                    _vertexArray[end].Position = _vertexArray[end].Position / m_systemInfo.ScreenSize;

                    end++;
                    _vertexArray[end] = m_items[itemI].vertexBR;
                    _vertexArray[end].Position = _vertexArray[end].Position / m_systemInfo.ScreenSize;
                    end++;
                }

                // Flus any remaing batch content
                FlushVertexArray(start, end);

                // Clear textureBatch items so it can be reused
                textureBatch.items.Clear();
                // The texture is dropped so the pooled batch holds no reference, and the batch
                // rejoins the free queue for CreateTextureBatch.
                textureBatch.texture = null;
                _freeTextureBatchItemQueue.Enqueue(textureBatch);
                textureBatch.items.Clear();
            }

            m_textureBatchList.Clear();

            OpenTK.Graphics.ES20.GL.DisableVertexAttribArray(attributePosition);
            OpenTK.Graphics.ES20.GL.DisableVertexAttribArray(attributeTint);
            OpenTK.Graphics.ES20.GL.DisableVertexAttribArray(attributeTexCoord);            
        }

        /// <summary>
        /// Draws the quads for vertices start..end, with six indices per four vertices. The index
        /// count is (end - start)/2·3 and the byte offset start/2·3·2, at 2 bytes per ushort; for
        /// example, start 0 and end 8 draw 12 indices from offset 0. Each call that draws adds one
        /// to DrawCallCount.
        /// </summary>
        private void FlushVertexArray(int start, int end)
        {
            if (start == end)
            {
                return;
            }

            if (start != end)
            {
                OpenTK.Graphics.ES20.GL.DrawElements(OpenTK.Graphics.ES20.All.Triangles, (end - start) / 2 * 3, OpenTK.Graphics.ES20.All.UnsignedShort, (IntPtr)((long)_indexHandle.AddrOfPinnedObject() + start / 2 * 3 * 2));
                m_systemInfo.DrawCallCount++;
            }
        }

        /// <summary>
        /// Finds a new capacity in quads by adding 128 to the current quad count until it reaches
        /// batchSize·4. It then frees the old pins, allocates and pins new arrays, and rebuilds the
        /// index pattern. Example: 256 vertices (64 quads) and a batch of 100 give 64 + 3·128 = 448
        /// quads, or 1792 vertices. Old vertex contents are not carried over.
        /// </summary>
        private void ExpandVertexArray(Int32 batchSize)
        {
            Int32 newSize = _vertexArray.Length / 4;

            while (batchSize * 4 > newSize)
            {
                newSize += 128;
            }

            _vertexHandle.Free();
            _indexHandle.Free();

            _vertexArray = new VertexPosition2ColorTexture[4 * newSize];
            _index = new ushort[6 * newSize];

            _vertexHandle = GCHandle.Alloc(_vertexArray, GCHandleType.Pinned);
            _indexHandle = GCHandle.Alloc(_index, GCHandleType.Pinned);

            for (int y = 0; y < newSize; y++)
            {
                _index[y * 6] = (ushort)(y * 4);
                _index[y * 6 + 1] = (ushort)(y * 4 + 1);
                _index[y * 6 + 2] = (ushort)(y * 4 + 2);
                _index[y * 6 + 3] = (ushort)(y * 4 + 1);
                _index[y * 6 + 4] = (ushort)(y * 4 + 3);
                _index[y * 6 + 5] = (ushort)(y * 4 + 2);
            }
        }
    }
}

namespace SyveRa
{
    /// <summary>
    /// Boolean Property with a current and an initial value. Reset copies the initial value back,
    /// and both XML parsing and SetValueByString set the two values together.
    /// </summary>
    public class BoolProperty : Property
    {
        protected bool m_value;
        protected bool m_initialValue;

        /// <summary>
        /// The setter changes only the current value, so a later Reset undoes it.
        /// </summary>
        public bool Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
        public override object GetValue()
        {
            return m_value;
        }
        /// <summary>
        /// Unboxes the argument, so anything other than a boxed bool throws.
        /// </summary>
        public override void SetValue(object v)
        {
            m_value = (bool)v;
        }
        public bool InitialValue
        {
            get { return m_initialValue; }
            set { m_initialValue = value; }
        }

        public BoolProperty()
        {
        }


        /// <summary>
        /// Copy constructor used by Clone. The base part copies shared property data, then the
        /// value and initial value are copied.
        /// </summary>
        public BoolProperty(BoolProperty p)
            : base(p)
        {
            m_value = p.Value;
            m_initialValue = p.InitialValue;
        }

        /// <summary>
        /// Reads the "value" attribute with Boolean.Parse, which accepts "true" or "false" in any
        /// case with surrounding whitespace and throws FormatException otherwise. A missing
        /// attribute makes Attribute return null, so the .Value access throws.
        /// </summary>
        public BoolProperty(XElement node)
            : base(node)
        {
            m_value = Boolean.Parse(node.Attribute("value").Value);
            m_initialValue = m_value;
        }

        /// <summary>
        /// Re-reads an existing instance the same way as the XML constructor, after the base class
        /// parses its own part.
        /// </summary>
        public override void Parse(XElement node)
        {
            base.Parse(node);
            m_value = Boolean.Parse(node.Attribute("value").Value);
            m_initialValue = m_value;
        }

        /// <summary>
        /// Parses like the XML path and also overwrites the initial value, so a later Reset keeps
        /// the new value. It returns true whenever it returns, because bad input throws.
        /// </summary>
        public override bool SetValueByString(string stringValue)
        {
            m_value = Boolean.Parse(stringValue);
            m_initialValue = m_value;
            return true;
        }

        public override string ToString()
        {
            return m_value.ToString();
        }

        public override IProperty Clone()
        {
            return new BoolProperty(this);
        }

        /// <summary>
        /// Restores the value captured at parse, copy or SetValueByString time.
        /// </summary>
        public override void Reset()
        {
            m_value = m_initialValue;
        }
    };
}
