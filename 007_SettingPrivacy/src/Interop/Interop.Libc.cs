/*
 * Binds two C library calls: free, to release native memory, and getuid, the real user id of the
 * running process.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class Libc
    {
        [DllImport(Libraries.Libc, EntryPoint = "free")]
        internal static extern void Free(IntPtr ptr);

        [DllImport(Libraries.Libc, EntryPoint = "getuid")]
        internal static extern uint Getuid();
    }
}
