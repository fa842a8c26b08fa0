/*
 * Declares the privilege information library's calls used for privacy settings. They cover whether
 * a privacy is user-settable for a package, a privacy's display name, and the privacy list. They
 * also cover per-user lookups of a package's privileges and of the packages that use a privacy.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class PrivilegeChecker
    {
        /// <summary>
        /// Only some codes are named; any other int still converts and simply shows as a number.
        /// </summary>
        internal enum ReturnCode
        {
            PRVMGR_ERR_NONE = 0,
            PRVMGR_ERR_OUT_OF_MEMORY = -12,
            PRVMGR_ERR_INVALID_PARAMETER = -22,
        }

        /// <summary>1 when settable, 0 when not, -1 on error.</summary>
        [DllImport(Libraries.PrivilegeInfo, EntryPoint = "privilege_info_is_user_settable")]
        internal static extern int IsUserSettable(string pkgid, string privacy);

        /// <summary>
        /// For an out string the marshaller copies the native text and then frees it with
        /// CoTaskMemFree, which is free on Unix.
        /// </summary>
        [DllImport(Libraries.PrivilegeInfo, EntryPoint = "privilege_info_get_privacy_display")]
        internal static extern ReturnCode GetPrivacyDisplay(string privacy, out string displayName);

        [DllImport(Libraries.PrivilegeInfo, EntryPoint = "privilege_info_get_privacy_list")]
        internal static extern ReturnCode GetPrivacyList(out IntPtr privacyList);

        /// <summary>
        /// U1 matches a one-byte native bool.
        /// </summary>
        [DllImport(Libraries.PrivilegeInfo, EntryPoint = "privilege_package_info_is_privacy_requestable")]
        internal static extern ReturnCode PackageInfoIsPrivacyRequestable(uint uid, string pkgid, string privilege, [MarshalAs(UnmanagedType.U1)] out bool isRequestable);

        [DllImport(Libraries.PrivilegeInfo, EntryPoint = "privilege_package_info_get_privilege_list_by_pkgid_and_privacy")]
        internal static extern ReturnCode PackageInfoGetPrivilegeListByPkgidAndPrivacy(uint uid, string pkgid, string privacy, out IntPtr privilegeList);

        [DllImport(Libraries.PrivilegeInfo, EntryPoint = "privilege_package_info_get_package_list_by_privacy")]
        internal static extern ReturnCode PackageInfoGetPackageListByPrivacy(uint uid, string privacy, out IntPtr packageList);
    }
}
