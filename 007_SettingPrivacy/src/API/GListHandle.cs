/*
 * Copies a native GList of C strings into a managed string list, and keeps the head pointer so
 * that Free can later release the native nodes and their strings together.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SettingPrivacy.API
{
    /// <summary>
    /// See Interop.GList for proper usage. Don't forget to release.
    /// </summary>
    internal class GListHandle
    {
        internal List<string> Data { get; set; }
        private readonly nint _originalPtr;

        internal GListHandle(nint ptr)
        {
            _originalPtr = ptr;
            var current = ptr;
            List<string> content = new List<string>();
            // Follows each node's next pointer until it is zero; a zero ptr gives an empty Data
            // list.
            while (current != IntPtr.Zero)
            {
                var iter = Marshal.PtrToStructure<Interop.GLib.GList>(current);
                content.Add(Marshal.PtrToStringAnsi(iter.data));
                current = iter.next;
            }
            Data = content;
        }

        internal void Free()
        {
            Data = null;
            // Hands the head pointer to FreeFull with libc free as the per-element release
            // function; the handle is not usable afterwards.
            Interop.GLib.FreeFull(_originalPtr, Interop.Libc.Free);
        }
    }
}
