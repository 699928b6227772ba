// Stand-in for OpenTK's OpenGL ES 2.0 binding (OpenTK.Graphics.ES20.GL). Nothing is drawn here:
// objects get fresh ids, shaders compile and programs link, every other call does nothing.
using System;
using System.Text;
using System.Threading;

namespace OpenTK.Graphics.ES20
{
    public static class GL
    {
        private static int s_lastId;

        private static int NextId()
        {
            return Interlocked.Increment(ref s_lastId);
        }

        public static int CreateProgram()
        {
            return NextId();
        }

        public static int CreateShader(All type)
        {
            return NextId();
        }

        public static void ShaderSource(int shader, int count, string[] source, int[] length)
        {
        }

        public static void CompileShader(int shader)
        {
        }

        /// <summary>
        /// CompileStatus reports success; InfoLogLength reports an empty log.
        /// </summary>
        public static void GetShader(int shader, All pname, out int param)
        {
            // Any other pname, such as ShaderType or DeleteStatus, also gives 0 here, where GL
            // reports the real value.
            param = pname == All.CompileStatus ? 1 : 0;
        }

        public static void GetShaderInfoLog(int shader, int bufSize, out int length, StringBuilder infoLog)
        {
            // The log builder is left untouched and bufSize is ignored.
            length = 0;
        }

        public static void DeleteShader(int shader)
        {
        }

        public static void AttachShader(int program, int shader)
        {
        }

        public static void BindAttribLocation(int program, int index, string name)
        {
        }

        public static void LinkProgram(int program)
        {
        }

        /// <summary>
        /// LinkStatus reports success; InfoLogLength reports an empty log.
        /// </summary>
        public static void GetProgram(int program, All pname, out int param)
        {
            param = pname == All.LinkStatus ? 1 : 0;
        }

        public static void DeleteProgram(int program)
        {
        }

        public static All GetError()
        {
            return 0;
        }

        public static void Enable(All cap)
        {
        }

        public static void Disable(All cap)
        {
        }

        public static void BlendFunc(All sfactor, All dfactor)
        {
        }

        public static void BlendEquation(All mode)
        {
        }

        public static void FrontFace(All mode)
        {
        }

        public static void UseProgram(int program)
        {
        }

        public static void EnableVertexAttribArray(int index)
        {
        }

        public static void DisableVertexAttribArray(int index)
        {
        }

        public static void VertexAttribPointer(int index, int size, All type, bool normalized, int stride, IntPtr ptr)
        {
        }

        public static void ActiveTexture(All texture)
        {
        }

        public static void BindTexture(All target, int texture)
        {
        }

        /// <summary>
        /// Every uniform gets location 0, as the first uniform of a linked program would.
        /// </summary>
        public static int GetUniformLocation(int program, string name)
        {
            // Names the program lacks still get 0 here, where GL returns -1.
            return 0;
        }

        public static void Uniform1(int location, int x)
        {
        }

        public static void DrawElements(All mode, int count, All type, IntPtr indices)
        {
        }

        public static void TexParameter(All target, All pname, int param)
        {
        }
    }
}
