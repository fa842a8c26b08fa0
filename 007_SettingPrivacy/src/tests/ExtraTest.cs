/*
 * Runs two interop checks through the shared Test runner: that Libc.Getuid returns a non-zero uid,
 * and that a privacy list handle can be obtained and freed.
 */
using SettingPrivacy.API;

namespace SettingPrivacy.tests
{
    internal class ExtraTest
    {
        internal static void Run()
        {
            Test test = new Test();

            Utils.Log("");
            Utils.Log("Libc and GLib Interop Test");
            Utils.Log("");

            test.RunTestcase(Libc_Getuid);
            test.RunTestcase(GListHandle_Free);

            test.PrintTestResult();
        }
        internal static void Libc_Getuid()
        {
            uint uid = 0;
            uid = Libc.Getuid();

            // Fails when the process runs as uid 0.
            Utils.AssertNotEqual(0, uid);

            Utils.Log("GetUid result = " + uid);
        }

        internal static void GListHandle_Free()
        {
            GListHandle listHandle = PrivilegeChecker.GetPrivacyList();
            listHandle.Free();
        }
    }
}
