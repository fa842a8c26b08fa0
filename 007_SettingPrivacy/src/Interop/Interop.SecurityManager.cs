/*
 * Declares the security manager client calls that read and change per-application privilege
 * policy. A change builds an entry (new, then application, privilege and level), adds it to an
 * update request and sends that request. Entries and requests are native handles with their own
 * free calls. A read passes a filter entry to GetPolicy, then reads each returned entry through
 * the level and privilege getters.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class SecurityManager
    {
        /// <summary>
        /// Only some codes are named; any other value still converts as a bare number.
        /// </summary>
        internal enum ReturnCode
        {
            SECURITY_MANAGER_SUCCESS = 0,
            SECURITY_MANAGER_ERROR_INPUT_PARAM = -1,
            SECURITY_MANAGER_ERROR_MEMORY = -2,
            SECURITY_MANAGER_ERROR_ACCESS_DENIED = -4,
        }

        /// <summary>
        /// entry receives a native handle, not a managed object; PolicyEntryFree is its matching
        /// release here.
        /// </summary>
        [DllImport(Libraries.SecurityManager, EntryPoint = "security_manager_policy_entry_new")]
        internal static extern ReturnCode PolicyEntryNew(out IntPtr entry);

        [DllImport(Libraries.SecurityManager, EntryPoint = "security_manager_policy_entry_set_application")]
        internal static extern ReturnCode PolicyEntrySetApplication(IntPtr entry, string appId);

        [DllImport(Libraries.SecurityManager, EntryPoint = "security_manager_policy_entry_set_privilege")]
        internal static extern ReturnCode PolicyEntrySetPrivilege(IntPtr entry, string privilege);

        [DllImport(Libraries.SecurityManager, EntryPoint = "security_manager_policy_entry_set_level")]
        internal static extern ReturnCode PolicyEntrySetLevel(IntPtr entry, string level);

        /// <summary>Gives an array of count entries matching the filter; each is the caller's to free.</summary>
        [DllImport(Libraries.SecurityManager, EntryPoint = "security_manager_get_policy")]
        internal static extern ReturnCode GetPolicy(IntPtr filter, out IntPtr entries, out uint count);

        // The level and privilege strings belong to the entry: they are copied, never freed here.
        [DllImport(Libraries.SecurityManager, EntryPoint = "security_manager_policy_entry_get_level")]
        private static extern IntPtr PolicyEntryGetLevelPtr(IntPtr entry);

        /// <summary>
        /// Returning IntPtr rather than string keeps the marshaller from freeing a buffer that the
        /// entry owns.
        /// </summary>
        [DllImport(Libraries.SecurityManager, EntryPoint = "security_manager_policy_entry_get_privilege")]
        private static extern IntPtr PolicyEntryGetPrivilegePtr(IntPtr entry);

        /// <summary>
        /// PtrToStringAnsi copies up to the first zero byte and gives null for a null pointer.
        /// </summary>
        internal static string PolicyEntryGetLevel(IntPtr entry) => Marshal.PtrToStringAnsi(PolicyEntryGetLevelPtr(entry));

        internal static string PolicyEntryGetPrivilege(IntPtr entry) => Marshal.PtrToStringAnsi(PolicyEntryGetPrivilegePtr(entry));

        [DllImport(Libraries.SecurityManager, EntryPoint = "security_manager_policy_entry_free")]
        internal static extern void PolicyEntryFree(IntPtr entry);

        /// <summary>
        /// request receives a native handle whose matching release here is PolicyUpdateReqFree.
        /// </summary>
        [DllImport(Libraries.SecurityManager, EntryPoint = "security_manager_policy_update_req_new")]
        internal static extern ReturnCode PolicyUpdateReqNew(out IntPtr request);

        [DllImport(Libraries.SecurityManager, EntryPoint = "security_manager_policy_update_req_add_entry")]
        internal static extern ReturnCode PolicyUpdateReqAddEntry(IntPtr request, IntPtr entry);

        [DllImport(Libraries.SecurityManager, EntryPoint = "security_manager_policy_update_send")]
        internal static extern ReturnCode PolicyUpdateSend(IntPtr request);

        [DllImport(Libraries.SecurityManager, EntryPoint = "security_manager_policy_update_req_free")]
        internal static extern void PolicyUpdateReqFree(IntPtr request);
    }
}
