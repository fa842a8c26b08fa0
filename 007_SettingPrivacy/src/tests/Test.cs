/*
 * Runs parameterless test actions one at a time, logging each case's name and outcome through
 * Utils.Log and counting totals, passes and failures for PrintTestResult to report. An exception
 * thrown by a test is caught and counted as a failure, so later cases still run.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.Components;
using Window = Tizen.NUI.Window;

namespace SettingPrivacy.tests 
{
    /// <summary>
    /// Helper test harness to run test cases and report their results.
    /// </summary>
    internal class Test
    {
        internal Test()
        {
            Utils.Log("");
            Utils.Log("======================== Setup New Test ========================");
            Utils.Log("");

            // set intital values
            SuccessCnt = 0;
            FailCnt = 0;
            TotalCnt = 0;
        }

        ~Test()
        {
        }

        internal int SuccessCnt { get; set; }
        internal int FailCnt { get; set; }
        internal int TotalCnt { get; set; }

        // test runner
        internal void RunTestcase(Action testFunction)
        {
            // The total is raised before the test runs, so the first case is logged as [1] and a
            // failing case still counts toward the total.
            TotalCnt++;
            Utils.Log($"==== TESTCASE [{TotalCnt}]  {testFunction.Method.Name}");
            Utils.Log("");
            try
            {
                // A test passes by returning without throwing, and only then is SuccessCnt raised.
                testFunction();
                Utils.Log(" => PASS");
                SuccessCnt++;
            }
            catch (Exception e)
            {
                Utils.Log($"Assert failed >> {e.ToString()}");
                Utils.Log("");
                Utils.Log(" => FAIL");
                FailCnt++;
            }
            Utils.Log("");
        }

        // test summary
        internal void PrintTestResult()
        {
            Utils.Log($"======== Test Result >> Total Test: {TotalCnt}, Pass: {SuccessCnt}, Fail: {FailCnt} ========");
        }
    }
}
