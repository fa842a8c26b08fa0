/*
 * Wraps the native privilege-info queries, turning their status codes into managed exceptions and
 * their native lists into GListHandle objects. Each method logs a debug trace, calls
 * Interop.PrivilegeChecker and passes the status through the nested APIErrorFactory.
 * IsUserSettable is the exception: it reads a tri-state integer instead of a return code. Methods
 * that return a GListHandle pass ownership of the native list to the caller, who must call Free on
 * it.
 */
using System;
using Tizen;

namespace SettingPrivacy.API
{
    internal static class PrivilegeChecker
    {
        private const string LogTag = "SettingPrivacy.API";

        /// <summary>
        /// The native result has three states. -1 means failure and raises
        /// InvalidOperationException, 1 means true, and any other value, such as 0, is read as
        /// false.
        /// </summary>
        internal static bool IsUserSettable(string pkgid, string privacy)
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            int ret = Interop.PrivilegeChecker.IsUserSettable(pkgid, privacy);

            if (ret == -1)
                APIErrorFactory.ThrowException(new InvalidOperationException(), "privilege_info_is_user_settable() failed.");

            return (1 == ret) ? true : false;
        }

        internal static string GetPrivacyDisplay(string privacy)
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            // The status is checked before buffer is returned, so on error the method throws and
            // no display string comes back.
            APIErrorFactory.CheckNThrowException(Interop.PrivilegeChecker.GetPrivacyDisplay(privacy, out string buffer), "privilege_info_get_privacy_display() failed");
            return buffer;
        }

        internal static GListHandle GetPrivacyList()
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            APIErrorFactory.CheckNThrowException(Interop.PrivilegeChecker.GetPrivacyList(out IntPtr listPtr), "privilege_info_get_privacy_list() failed");
            // The strings are copied into Data at once, but the native list stays allocated until
            // the caller calls Free on the handle.
            return new GListHandle(listPtr);
        }

        internal static bool IsPrivacyReqeustable(uint uid, string pkgid, string privilege)
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            // The out value is returned only after the status check passes.
            APIErrorFactory.CheckNThrowException(Interop.PrivilegeChecker.PackageInfoIsPrivacyRequestable(uid, pkgid, privilege, out bool res), "privilege_package_info_is_privacy_requestable() failed");
            return res;
        }

        internal static GListHandle GetPrivilegeListByPkgidAndPrivacy(uint uid, string pkgid, string privacy)
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            APIErrorFactory.CheckNThrowException(Interop.PrivilegeChecker.PackageInfoGetPrivilegeListByPkgidAndPrivacy(uid, pkgid, privacy, out IntPtr listPtr), "privilege_package_info_get_privilege_list_by_pkgid_and_privacy() failed");
            return new GListHandle(listPtr);
        }

        internal static GListHandle GetPackageListByPrivacy(uint uid, string privacy)
        {
            Log.Debug(LogTag, ">>> " + System.Reflection.MethodBase.GetCurrentMethod().Name + " called");
            APIErrorFactory.CheckNThrowException(Interop.PrivilegeChecker.PackageInfoGetPackageListByPrivacy(uid, privacy, out IntPtr listPtr), "privilege_package_info_get_package_list_by_privacy() failed");
            return new GListHandle(listPtr);
        }

        /// <summary>
        /// Nested helper used by every wrapper in this class; both methods log at error level
        /// before throwing.
        /// </summary>
        internal static class APIErrorFactory
        {
            internal static void ThrowException(Exception e, string msg)
            {
                Log.Error(LogTag, "[" + e + "] " + msg);
                throw e;
            }

            internal static void CheckNThrowException(Interop.PrivilegeChecker.ReturnCode err, string msg)
            {
                if (err == Interop.PrivilegeChecker.ReturnCode.PRVMGR_ERR_NONE)
                    return;

                Log.Error(LogTag, "[" + err + " : err] " + msg);

                // Out-of-memory and invalid-parameter codes map to their .NET counterparts. Every
                // other non-success code becomes InvalidOperationException, and the native code
                // appears only in the log.
                if (err == Interop.PrivilegeChecker.ReturnCode.PRVMGR_ERR_OUT_OF_MEMORY)
                    throw new OutOfMemoryException();
                else if (err == Interop.PrivilegeChecker.ReturnCode.PRVMGR_ERR_INVALID_PARAMETER)
                    throw new ArgumentException();
                else
                    throw new InvalidOperationException();
            }
        }
    }
}
