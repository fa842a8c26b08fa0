using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class GLib
    {
        /// <summary>A node of a GLib doubly linked list.</summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct GList
        {
            public IntPtr data;
            public IntPtr next;
            public IntPtr prev;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void GDestroyNotify(IntPtr data);

        /// <summary>Frees every node of the list, calling freeFunc on each node's data.</summary>
        [DllImport(Libraries.GLib, EntryPoint = "g_list_free_full")]
        internal static extern void FreeFull(IntPtr list, GDestroyNotify freeFunc);
    }
}
