/*
 * Models one package's entry under a chosen privacy group. The constructor gathers the package's
 * application ids, the privileges it holds in that group, its label and icon, then reads the
 * current policy from the security manager to set Status. UpdateStatus is the write path: it maps
 * the switch state to a policy level, terminates the package's running apps when access is turned
 * off, and sends one policy entry per application and privilege pair. Applications and Privileges
 * are shared by the read and write paths, so they must be filled before Status is computed or a
 * level is sent.
 */
using System;
using System.Collections.Generic;
using SettingPrivacy.API;
using Tizen.Applications;

namespace SettingPrivacy
{
    class PrivacyPackageItemContent
    {
        /// <summary>
        /// Level strings sent to and compared with the security manager; the status check matches
        /// the Allow value exactly, so any other returned level counts as off.
        /// </summary>
        private const string PrivacyPolicyLevel_Allow   = "Allow";
        private const string PrivacyPolicyLevel_AskUser = "Ask user";
        private const string PrivacyPolicyLevel_Deny    = "Deny";

        private readonly uint _uid;

        internal PrivacyPackageItemContent(string privacy, string pkgid, uint uid)
        {
            Applications = new List<string>();
            Privileges = new List<string>();

            _uid = uid;
            Package package = PackageManager.GetPackage(pkgid);
            foreach (ApplicationInfo appInfo in package.GetApplications())
            {
                Applications.Add(appInfo.ApplicationId);
            }

            // AddRange enumerates Data fully before Free runs, so Privileges is complete before
            // the handle is released.
            GListHandle listHandle = PrivilegeChecker.GetPrivilegeListByPkgidAndPrivacy(_uid, pkgid, privacy);
            Privileges.AddRange(listHandle.Data);
            listHandle.Free();

            Label = package.Label;
            Icon = package.IconPath;
            // Runs after Applications and Privileges are filled because the status check iterates
            // over both; with no applications or no privileges it stays false.
            Status = GetPrivacyPolicyStatus();

            PkgId = pkgid;
            // Only the first privilege of the group decides whether turning access off falls back
            // to Ask user; the index requires Privileges to hold at least one entry.
            PrivacyRequestable = PrivilegeChecker.IsPrivacyReqeustable(_uid, pkgid, Privileges[0]);
        }

        internal string Label { get; set; }
        internal string PkgId { get; set; }
        internal string Icon { get; set; }
        internal bool Status { get; set; }
        internal bool PrivacyRequestable { get; set; }

        internal List<string> Applications { get; set; }
        internal List<string> Privileges { get; set; }

        /// <summary>
        /// Applies the switch state: on gives every app and privilege pair Allow; off gives Ask
        /// user when PrivacyRequestable is true, otherwise Deny, and terminates the package's
        /// running apps before the policy is sent. Status changes only after the update request has
        /// been sent.
        /// </summary>
        internal void UpdateStatus(bool isSelected)
        {
            string updated_level;

            if (isSelected)
            {
                updated_level = PrivacyPolicyLevel_Allow;
            }
            else
            {
                updated_level = PrivacyRequestable ? PrivacyPolicyLevel_AskUser : PrivacyPolicyLevel_Deny;

                TerminateApps();
            }

            UpdatePrivacyPolicy(updated_level);

            Status = isSelected;

            Tizen.Log.Debug(Program.LogTag, PkgId + " has been updated with a new policy: " + updated_level);
        }

        /// <summary>
        /// Returns true as soon as any application has any privilege at level Allow, so a single
        /// allowed pair turns the switch on. Example: two apps and three privileges give up to six
        /// policy queries, stopping at the first Allow.
        /// </summary>
        private bool GetPrivacyPolicyStatus()
        {
            bool status = false;

            foreach (string app in Applications)
            {
                foreach (string privilege in Privileges)
                {
                    IntPtr policy_entry = SecurityManager.PolicyEntryNew();
                    SecurityManager.PolicyEntrySetApplication(policy_entry, app);
                    SecurityManager.PolicyEntrySetPrivilege(policy_entry, privilege);

                    List<IntPtr> policies = SecurityManager.GetPolicy(policy_entry);
                    foreach (IntPtr policy in policies)
                    {
                        string level = SecurityManager.PolicyEntryGetLevel(policy);
                        Tizen.Log.Debug(Program.LogTag, "app: " + app + ", privilege: " + privilege + ", level: " + level);
                        if (level == PrivacyPolicyLevel_Allow)
                        {
                            status = true;
                            // The break only leaves the level scan; the following loop still frees
                            // every returned policy before the early return.
                            break;
                        }
                    }

                    foreach (IntPtr policy in policies)
                    {
                        SecurityManager.PolicyEntryFree(policy);
                    }

                    SecurityManager.PolicyEntryFree(policy_entry);

                    if (status)
                    {
                        return status;
                    }
                }
            }
            return status;
        }

        /// <summary>
        /// Builds a single update request with an entry for every application and privilege pair;
        /// for example, two apps and two privileges give four entries. The entries are freed only
        /// after PolicyUpdateSend, and the request itself last.
        /// </summary>
        private void UpdatePrivacyPolicy(string newLevel)
        {
            IntPtr policy_update_req = SecurityManager.PolicyUpdateReqNew();
            List<IntPtr> policy_entries = new List<IntPtr>();
            foreach (string app in Applications)
            {
                foreach (string privilege in Privileges)
                {
                    IntPtr policy_entry = SecurityManager.PolicyEntryNew();
                    SecurityManager.PolicyEntrySetApplication(policy_entry, app);
                    SecurityManager.PolicyEntrySetPrivilege(policy_entry, privilege);
                    SecurityManager.PolicyEntrySetLevel(policy_entry, newLevel);
                    SecurityManager.PolicyUpdateReqAddEntry(policy_update_req, policy_entry);
                    policy_entries.Add(policy_entry);
                }
            }
            SecurityManager.PolicyUpdateSend(policy_update_req);
            foreach (IntPtr policy_entry in policy_entries)
            {
                SecurityManager.PolicyEntryFree(policy_entry);
            }
            SecurityManager.PolicyUpdateReqFree(policy_update_req);
        }

        /// <summary>
        /// Blocks on the running-application query through Result, then terminates each running
        /// context whose package id equals PkgId; apps of other packages are left alone.
        /// </summary>
        private void TerminateApps()
        {
            Tizen.Log.Debug(Program.LogTag, "TerminateApps called. Terminate apps of Pkgid: " + PkgId + " if they are running");

            using (var task = ApplicationManager.GetAllRunningApplicationsAsync())
            {
                foreach (ApplicationRunningContext ctx in task.Result)
                {
                    if (ctx.PackageId == PkgId && ctx.IsTerminated == false)
                    {
                        ctx.Terminate();
                        Tizen.Log.Debug(Program.LogTag, "Privacy status is changed to off. Terminate app: " + ctx.ApplicationId + " of " + PkgId);
                    }
                }
            }
        }
    }
}
