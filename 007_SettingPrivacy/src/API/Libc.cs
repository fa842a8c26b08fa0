/*
 * Thin wrappers over native libc free and getuid, each writing a debug trace before calling the
 * interop layer.
 */
using System;
using Tizen;

namespace SettingPrivacy.API
{
    internal static class Libc
    {
        private const string LogTag = "SettingPrivacy.API";

        /// <summary>
        /// SecurityManager.GetPolicy uses this to release the native entry array.
        /// </summary>
        internal static void Free(IntPtr ptr)
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            Interop.Libc.Free(ptr);
        }

        internal static uint Getuid()
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            return Interop.Libc.Getuid();
        }
    }
}
