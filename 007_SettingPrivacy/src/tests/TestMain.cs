/*
 * Runs the PrivilegeChecker, SecurityManager and extra interop test suites in that order.
 */
using Tizen;

namespace SettingPrivacy.tests
{
    class TestMain
    {
        public static void Run()
        {
            PrivilegeCheckerTest.Run();
            SecurityManagerTest.Run();
            ExtraTest.Run();
        }
    }
}
