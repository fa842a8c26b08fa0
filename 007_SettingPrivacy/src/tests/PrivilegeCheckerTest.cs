/*
 * Exercises each PrivilegeChecker call against fixed device state: an installed package under
 * pkgid that holds account.read but not location or account.write, a preloaded package under
 * preloaded_pkgid, and the platform list of privacy groups. Run executes the cases in a fixed
 * order and prints the results at the end; each case asserts through Utils. Every uid-taking query
 * here passes the static uid, which stays 0 in this class.
 */
using System;
using System.Linq;
using Tizen.Applications;
using SettingPrivacy.API;

namespace SettingPrivacy.tests
{
    internal class PrivilegeCheckerTest
    {
        internal static string pkgid = "org.test.PrivacyPrivilegedApp";
        /// <summary>
        /// Preloaded package that the settable check must reject for the account privacy.
        /// </summary>
        internal static string preloaded_pkgid = "hangul";
        private static uint uid = 0;

        internal static void Run()
        {
            Test test = new Test();

            Utils.Log("");
            Utils.Log("PrivilegeChecker Interop Test");
            Utils.Log("");

            test.RunTestcase(IsUserSettable_RETURN_TRUE);
            test.RunTestcase(IsUserSettable_RETURN_FALSE);
            test.RunTestcase(GetPrivacyDisplay);
            test.RunTestcase(GetPrivacyList);
            test.RunTestcase(IsPrivacyRequestable_RETURN_TRUE);
            test.RunTestcase(IsPrivacyRequestable_RETURN_FALSE);
            test.RunTestcase(GetPrivilegeListByPkgidAndPrivacy);
            test.RunTestcase(GetPackageListByPrivacy_EXIST);
            test.RunTestcase(GetPackageListByPrivacy_NOT_EXIST);

            test.PrintTestResult();
        }

        internal static void IsUserSettable_RETURN_TRUE()
        {
            string privacy = "http://tizen.org/privacy/account";

            Utils.AssertIsTrue(PrivilegeChecker.IsUserSettable(pkgid, privacy));
        }

        internal static void IsUserSettable_RETURN_FALSE()
        {
            string privacy = "http://tizen.org/privacy/account";
            Utils.Log("preloaded app " + preloaded_pkgid + " is not settable for " + privacy + " by privacy_whitelist setting.");

            Utils.AssertIsFalse(PrivilegeChecker.IsUserSettable(preloaded_pkgid, privacy));
        }

        internal static void GetPrivacyDisplay()
        {
            string privacy = "http://tizen.org/privacy/account";
            string expected = "Accounts";

            string ret = PrivilegeChecker.GetPrivacyDisplay(privacy);
            Utils.AssertNotNull(ret);
            // The expected label is compared only after the non-null check.
            Utils.AssertEqual(expected, ret);
        }

        internal static void GetPrivacyList()
        {
            GListHandle listHandle = PrivilegeChecker.GetPrivacyList();
            // Expects exactly 13 privacy groups on the target platform; a platform with a
            // different list fails this case.
            Utils.AssertEqual(13, listHandle.Data.Count);
            foreach (string privacy in listHandle.Data)
            {
                Utils.AssertNotNull(privacy);
                Utils.Log("privacy = " + privacy);
            }
            listHandle.Free();
        }

        internal static void IsPrivacyRequestable_RETURN_TRUE()
        {
            string privilege = "http://tizen.org/privilege/account.read";
            Utils.Log(pkgid + " has " + privilege + " and it must be requestable");

            // account.read is among the test package's privileges, so the call must return true.
            Utils.AssertIsTrue(PrivilegeChecker.IsPrivacyReqeustable(uid, pkgid, privilege));
        }

        internal static void IsPrivacyRequestable_RETURN_FALSE()
        {
            string privilege = "http://tizen.org/privilege/location";
            Utils.Log(pkgid + " doesn't have " + privilege + " hence the return must be false");

            // location is not among the test package's privileges, so the call must return false.
            Utils.AssertIsFalse(PrivilegeChecker.IsPrivacyReqeustable(uid, pkgid, privilege));
        }

        internal static void GetPrivilegeListByPkgidAndPrivacy()
        {
            string privilege = "http://tizen.org/privilege/account.read";
            string not_included_privilege = "http://tizen.org/privilege/account.write";
            string privacy = "http://tizen.org/privacy/account";
            GListHandle listHandle = PrivilegeChecker.GetPrivilegeListByPkgidAndPrivacy(uid, pkgid, privacy);
            Utils.Log(pkgid + " has " + privilege + " only hence the returned privilege list");
            Utils.Log("must include " + privilege + " and");
            Utils.Log("must not include " + not_included_privilege);
            Utils.Log("");

            bool contain_privilege = false;
            bool contain_not_included_privilege = false;
            // Both flags are set during the scan and asserted only after the handle has been
            // freed.
            foreach (string privi in listHandle.Data)
            {
                Utils.AssertNotNull(privi);
                if (privi == privilege)
                {
                    contain_privilege = true;
                }
                if (privi == not_included_privilege)
                {
                    contain_not_included_privilege = true;
                }
                Utils.Log("privilege = " + privi);
            }
            listHandle.Free();
            Utils.AssertIsTrue(contain_privilege);
            Utils.AssertIsFalse(contain_not_included_privilege);
        }

        internal static void GetPackageListByPrivacy_EXIST()
        {
            string privacy = "http://tizen.org/privacy/account";
            GListHandle listHandle = PrivilegeChecker.GetPackageListByPrivacy(uid, privacy);
            bool pkgid_included = false;
            foreach (string pkg in listHandle.Data)
            {
                Utils.AssertNotNull(pkg);
                if (pkg == pkgid)
                {
                    pkgid_included = true;
                }
                Utils.Log("package = " + pkg);
            }
            listHandle.Free();
            // The test package must appear among the packages using the account privacy.
            Utils.AssertIsTrue(pkgid_included);
        }

        internal static void GetPackageListByPrivacy_NOT_EXIST()
        {
            // calendar is a group the test package does not use, so pkgid must be absent from this
            // list.
            string privacy = "http://tizen.org/privacy/calendar";
            GListHandle listHandle = PrivilegeChecker.GetPackageListByPrivacy(uid, privacy);
            bool pkgid_included = false;
            foreach (string pkg in listHandle.Data)
            {
                Utils.AssertNotNull(pkg);
                if (pkg == pkgid)
                {
                    pkgid_included = true;
                }
                Utils.Log("package = " + pkg);
            }
            listHandle.Free();
            Utils.AssertIsFalse(pkgid_included);
        }
    }
}
