/*
 * Wraps the native security-manager policy API: creating policy entries, setting their
 * application, privilege and level, querying stored policy through a filter entry, and sending
 * update requests. Native handles travel as raw IntPtr, so callers own every entry and request
 * they create or receive. They must release these with PolicyEntryFree or PolicyUpdateReqFree. An
 * update runs in this order: PolicyUpdateReqNew, then PolicyEntryNew with its setters and
 * PolicyUpdateReqAddEntry for each entry, then PolicyUpdateSend, then freeing entries and request.
 * Non-success codes become exceptions through the nested APIErrorFactory.
 */
using System;
using System.Collections.Generic;
using Tizen;

namespace SettingPrivacy.API
{
    internal static class SecurityManager
    {
        private const string LogTag = "SettingPrivacy.API";

        internal static IntPtr PolicyEntryNew()
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            IntPtr policyEntry = IntPtr.Zero;
            // On a non-success code CheckNThrowException throws before anything is returned, so a
            // caller only receives a handle after the native call succeeds.
            APIErrorFactory.CheckNThrowException(Interop.SecurityManager.PolicyEntryNew(out policyEntry), "security_manager_policy_entry_new() failed");
            return policyEntry;
        }

        internal static void PolicyEntrySetApplication(IntPtr p_entry, string appid)
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            APIErrorFactory.CheckNThrowException(Interop.SecurityManager.PolicyEntrySetApplication(p_entry, appid), "security_manager_policy_entry_set_application() failed.");
        }

        internal static void PolicyEntrySetPrivilege(IntPtr p_entry, string privilege)
        {
            // The privilege value goes into the debug log, so the trace shows which privilege each
            // entry was given.
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called. privilege  = " + privilege);
            APIErrorFactory.CheckNThrowException(Interop.SecurityManager.PolicyEntrySetPrivilege(p_entry, privilege), "security_manager_policy_entry_set_privilege() failed.");
        }

        internal static void PolicyEntrySetLevel(IntPtr p_entry, string policy_level)
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called. policy_level = " + policy_level);
            APIErrorFactory.CheckNThrowException(Interop.SecurityManager.PolicyEntrySetLevel(p_entry, policy_level), "security_manager_policy_entry_set_level() failed");
        }

        /// <summary>
        /// Returns the matching entries as a list of native pointers, or null when the native side
        /// reports no array or a zero count. For example, a count of 3 gives a three-element list.
        /// </summary>
        internal static List<IntPtr> GetPolicy(IntPtr p_filter)
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            APIErrorFactory.CheckNThrowException(Interop.SecurityManager.GetPolicy(p_filter, out IntPtr entriesPtr, out uint count), "security_manager_get_policy() failed");
            Log.Debug(LogTag, "p_size = " + count + " / ppp_privs_policy = " + entriesPtr);

            if (entriesPtr != IntPtr.Zero && count > 0)
            {
                List<IntPtr> policyEntries = new List<IntPtr>();
                IntPtr[] buffer = new IntPtr[count];
                // The pointers are copied into a managed buffer first, because the native array is
                // freed on the next line and cannot be read afterwards.
                System.Runtime.InteropServices.Marshal.Copy(entriesPtr, buffer, 0, (int)count);
                // The native array itself is released here; the entries stay for the caller.
                Libc.Free(entriesPtr);
                // Each pointer in the list is an entry the caller must free with PolicyEntryFree.
                policyEntries.AddRange(buffer);
                return policyEntries;
            }
            return null;
        }

        internal static string PolicyEntryGetLevel(IntPtr p_entry)
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            // The string comes straight from the interop call with no status check, unlike the
            // setters.
            return Interop.SecurityManager.PolicyEntryGetLevel(p_entry);
        }

        internal static string PolicyEntryGetPrivilege(IntPtr p_entry)
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            return Interop.SecurityManager.PolicyEntryGetPrivilege(p_entry);
        }

        internal static void PolicyEntryFree(IntPtr p_entry)
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            // No status is checked; p_entry must not be used after this call.
            Interop.SecurityManager.PolicyEntryFree(p_entry);
        }

        internal static IntPtr PolicyUpdateReqNew()
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            APIErrorFactory.CheckNThrowException(Interop.SecurityManager.PolicyUpdateReqNew(out IntPtr req), "security_manager_policy_update_req_new() failed");
            return req;
        }

        internal static void PolicyUpdateReqAddEntry(IntPtr p_req, IntPtr p_entry)
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            // In the tests, entries added here are freed only after PolicyUpdateSend, so they
            // remain allocated until the request is sent.
            APIErrorFactory.CheckNThrowException(Interop.SecurityManager.PolicyUpdateReqAddEntry(p_req, p_entry), "security_manager_policy_update_req_add_entry() failed");
        }

        internal static void PolicyUpdateSend(IntPtr p_req)
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            // Sends every entry added to the request in a single call.
            APIErrorFactory.CheckNThrowException(Interop.SecurityManager.PolicyUpdateSend(p_req), "security_manager_policy_update_send() failed");
        }

        internal static void PolicyUpdateReqFree(IntPtr p_req)
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            // Releases the request itself; its entries are freed separately by the caller.
            Interop.SecurityManager.PolicyUpdateReqFree(p_req);
        }

        /// <summary>
        /// Same shape as the PrivilegeChecker helper, but it maps security-manager return codes.
        /// </summary>
        internal static class APIErrorFactory
        {
            internal static void ThrowException(Exception e, string msg)
            {
                Log.Error(LogTag, "[" + e + "] " + msg);
                throw e;
            }

            internal static void CheckNThrowException(Interop.SecurityManager.ReturnCode err, string msg)
            {
                if (err == Interop.SecurityManager.ReturnCode.SECURITY_MANAGER_SUCCESS)
                    return;

                Log.Error(LogTag, "[" + err + " : err] " + msg);

                // Access denied becomes UnauthorizedAccessException, and its message points to the
                // privilege that GetPolicy and PolicyUpdateSend need. Bad input becomes
                // ArgumentException, memory failure becomes OutOfMemoryException, and any other
                // code becomes InvalidOperationException.
                switch (err)
                {
                    case Interop.SecurityManager.ReturnCode.SECURITY_MANAGER_ERROR_ACCESS_DENIED:
                        throw new UnauthorizedAccessException("There's no GetPolicy() and PolicyUpdateSend() required privilege");

                    case Interop.SecurityManager.ReturnCode.SECURITY_MANAGER_ERROR_INPUT_PARAM:
                        throw new ArgumentException();

                    case Interop.SecurityManager.ReturnCode.SECURITY_MANAGER_ERROR_MEMORY:
                        throw new OutOfMemoryException();

                    default:
                        throw new InvalidOperationException();
                }
            }
        }
    }
}
