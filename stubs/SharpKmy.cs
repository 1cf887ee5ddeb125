// Stand-in for SharpKmy, the engine's native wrapper. The engine is a renderer and is not rebuilt
// here: this keeps only the two calls SystemInfo makes. With no engine there is no OpenGL context,
// so the version it reports is an empty string.
using System;
using System.Runtime.InteropServices;

namespace SharpKmy
{
    public static unsafe class Entry
    {
        static readonly IntPtr openGLVersion = Marshal.StringToHGlobalAnsi("");

        public static void addSubWindowContext(IntPtr handle)
        {
        }

        // A null-terminated ANSI string, never a null pointer.
        public static sbyte* getOpenGLVersion()
        {
            return (sbyte*)openGLVersion;
        }
    }
}
