/*
 * Runs an on-device check of the SecurityManager wrappers against one test package. It first
 * writes Allow, Deny and Ask user levels for three privileges in a single update. It then reads
 * each privilege back through a filter entry and asserts the stored privilege and level. Each case
 * is handed to Test.RunTestcase, results are printed at the end, and the assertions come from
 * Utils, which throw on mismatch.
 */
using System;
using System.Collections.Generic;
using SettingPrivacy.API;

namespace SettingPrivacy.tests
{
    internal class SecurityManagerTest
    {
        #region Test data
        // Precondition(1) : Build and install org.test.PrivacyPrivilegedApp -> privilege : account.read, camera, mediastorage
        // Precondition(2) : cyad -s -k MANIFESTS_GLOBAL -c User::Pkg::org.tizen.cssetting-privacy -u '*' -p http://tizen.org/privilege/notexist -t ALLOW

        private const string Pkgid = "org.test.PrivacyPrivilegedApp";

        /// <summary>
        /// These are three privileges declared by the test package, and each is paired with a
        /// different level in SetPolicy.
        /// </summary>
        private const string AllowedPrivilege = "http://tizen.org/privilege/camera";
        private const string AskablePrivilege = "http://tizen.org/privilege/account.read";
        private const string DeniedPrivilege = "http://tizen.org/privilege/mediastorage";

        /// <summary>
        /// These must equal, character for character, the level strings that PolicyEntryGetLevel
        /// returns, because the GetPolicy cases compare them with AssertEqual.
        /// </summary>
        private const string PrivacyPolicyLevel_Allow = "Allow";
        private const string PrivacyPolicyLevel_AskUser = "Ask user";
        private const string PrivacyPolicyLevel_Deny = "Deny";
        #endregion

        internal static void Run()
        {
            Test test = new Test();

            Utils.Log("");

            Utils.Log("SecurityManager Interop Test");

            Utils.Log("");

            // The preconditions are logged so that the device log shows what must be installed and
            // configured before the results mean anything.
            Utils.Log("[PRECONDITION]");
            Utils.Log("[1] Build and install org.test.PrivacyPrivilegedApp -> privilege: account.read, camera, mediastorage");
            Utils.Log("[2] cyad -s -k MANIFESTS_GLOBAL -c User::Pkg::org.tizen.cssetting-privacy -u '*' -p http://tizen.org/privilege/notexist -t ALLOW");

            Utils.Log("");

            // SetPolicy runs first because each GetPolicy case expects the level it has just
            // written.
            test.RunTestcase(SetPolicy);
            test.RunTestcase(GetPolicy_DENIED);
            test.RunTestcase(GetPolicy_ALLOWED);
            test.RunTestcase(GetPolicy_ASKUSER);

            test.PrintTestResult();
        }

        /// <summary>
        /// Builds a filter with application and privilege set and the level left unset. It expects
        /// every returned entry to carry AllowedPrivilege at the Allow level.
        /// </summary>
        private static void GetPolicy_ALLOWED()
        {
            IntPtr p_filter = IntPtr.Zero;
            p_filter = SecurityManager.PolicyEntryNew();
            Utils.AssertNotEqual(IntPtr.Zero, p_filter);

            SecurityManager.PolicyEntrySetApplication(p_filter, Pkgid);
            SecurityManager.PolicyEntrySetPrivilege(p_filter, AllowedPrivilege);

            // The filter and the returned entries are separate native objects, and both are
            // released in the finally block.
            List<IntPtr> policies = SecurityManager.GetPolicy(p_filter);
            try
            {
                foreach (IntPtr policy in policies)
                {
                    Utils.AssertNotEqual(IntPtr.Zero, policy);
                    string value = SecurityManager.PolicyEntryGetPrivilege(policy);
                    Utils.AssertEqual(AllowedPrivilege, value);

                    value = SecurityManager.PolicyEntryGetLevel(policy);
                    Utils.AssertEqual(PrivacyPolicyLevel_Allow, value);
                }
            }
            finally
            {
                // Every returned entry is freed, also when an assertion fails on one of them.
                foreach (IntPtr policy in policies)
                {
                    SecurityManager.PolicyEntryFree(policy);
                }

                // The filter is freed last, after the entries it selected.
                SecurityManager.PolicyEntryFree(p_filter);
            }
        }

        /// <summary>
        /// Same steps as GetPolicy_ALLOWED, but filtering on AskablePrivilege and expecting the Ask
        /// user level.
        /// </summary>
        private static void GetPolicy_ASKUSER()
        {
            IntPtr p_filter = IntPtr.Zero;
            p_filter = SecurityManager.PolicyEntryNew();
            Utils.AssertNotEqual(IntPtr.Zero, p_filter);

            SecurityManager.PolicyEntrySetApplication(p_filter, Pkgid);
            SecurityManager.PolicyEntrySetPrivilege(p_filter, AskablePrivilege);

            List<IntPtr> policies = SecurityManager.GetPolicy(p_filter);
            try
            {
                foreach (IntPtr policy in policies)
                {
                    Utils.AssertNotEqual(IntPtr.Zero, policy);
                    string value = SecurityManager.PolicyEntryGetPrivilege(policy);
                    Utils.AssertEqual(AskablePrivilege, value);

                    value = SecurityManager.PolicyEntryGetLevel(policy);
                    Utils.AssertEqual(PrivacyPolicyLevel_AskUser, value);
                }
            }
            finally
            {
                foreach (IntPtr policy in policies)
                {
                    SecurityManager.PolicyEntryFree(policy);
                }

                SecurityManager.PolicyEntryFree(p_filter);
            }
        }

        /// <summary>
        /// Same steps as GetPolicy_ALLOWED, but filtering on DeniedPrivilege and expecting the Deny
        /// level.
        /// </summary>
        private static void GetPolicy_DENIED()
        {
            IntPtr p_filter = IntPtr.Zero;
            p_filter = SecurityManager.PolicyEntryNew();
            Utils.AssertNotEqual(IntPtr.Zero, p_filter);

            SecurityManager.PolicyEntrySetApplication(p_filter, Pkgid);
            SecurityManager.PolicyEntrySetPrivilege(p_filter, DeniedPrivilege);

            List<IntPtr> policies = SecurityManager.GetPolicy(p_filter);
            try
            {
                foreach (IntPtr policy in policies)
                {
                    Utils.AssertNotEqual(IntPtr.Zero, policy);
                    string value = SecurityManager.PolicyEntryGetPrivilege(policy);
                    Utils.AssertEqual(DeniedPrivilege, value);

                    value = SecurityManager.PolicyEntryGetLevel(policy);
                    Utils.AssertEqual(PrivacyPolicyLevel_Deny, value);
                }
            }
            finally
            {
                foreach (IntPtr policy in policies)
                {
                    SecurityManager.PolicyEntryFree(policy);
                }

                SecurityManager.PolicyEntryFree(p_filter);
            }
        }

        /// <summary>
        /// Builds one update request holding three entries, pairing privileges[i] with levels[i]:
        /// AllowedPrivilege with Allow, DeniedPrivilege with Deny, and AskablePrivilege with Ask
        /// user.
        /// </summary>
        private static void SetPolicy()
        {
            IntPtr p_req = IntPtr.Zero;
            p_req = SecurityManager.PolicyUpdateReqNew();
            Utils.AssertNotEqual(IntPtr.Zero, p_req);

            // The two arrays are parallel, so they must keep the same length and order.
            string[] privileges = { AllowedPrivilege, DeniedPrivilege, AskablePrivilege };
            string[] levels = { PrivacyPolicyLevel_Allow, PrivacyPolicyLevel_Deny, PrivacyPolicyLevel_AskUser };
            List<IntPtr> entries = new List<IntPtr>();

            for (int i = 0; i < privileges.Length; i++)
            {
                IntPtr p_entry = SecurityManager.PolicyEntryNew();
                SecurityManager.PolicyEntrySetApplication(p_entry, Pkgid);
                SecurityManager.PolicyEntrySetPrivilege(p_entry, privileges[i]);
                SecurityManager.PolicyEntrySetLevel(p_entry, levels[i]);
                SecurityManager.PolicyUpdateReqAddEntry(p_req, p_entry);
                // Entries are collected here so they can be freed after the request is sent, not
                // right after being added.
                entries.Add(p_entry);
            }

            // Applies all three entries in one call; an access-denied code surfaces as
            // UnauthorizedAccessException from the wrapper.
            SecurityManager.PolicyUpdateSend(p_req);

            for (int i = 0; i < entries.Count; i++)
            {
                SecurityManager.PolicyEntryFree(entries[i]);
            }

            // The request is freed after all of its entries.
            SecurityManager.PolicyUpdateReqFree(p_req);
        }
    }
}
