/*
 * Runs NUIGadgetViewer.Program with appcontrol, key and lifecycle commands. Each test checks where
 * the gadget view lands in the dumps and which lifecycle changes and exceptions reach Log, which
 * holds what the run wrote to standard error.
 */
using Xunit;
using static Tests.Device;

namespace Tests
{
    public class GadgetViewerTests
    {
        /// <summary>
        /// Each key=value pair becomes extra data of the app control. The resource type and class
        /// name together pick the gadget to create.
        /// </summary>
        private const string Add = "appcontrol __K_CMD=ADD __K_RES_TYPE=SampleGadget __K_CLASS_NAME=SampleGadget.HelloGadget\n";

        private static string Run(string script) => Device.Run(new NUIGadgetViewer.Program(), script);

        [Fact]
        public void ShowsTitleAndExitsOnBack()
        {
            // Back key up does nothing and key down exits, so the third dump never appears.
            var dumps = Dumps(Run("dump\nkey XF86Back up\ndump\nkey XF86Back down\ndump\n"));
            Assert.Equal(2, dumps.Length);
            Assert.Contains("text=\"NUIGadgetViewer\"", dumps[0]);
        }

        [Fact]
        public void AddCreatesShowsAndResumesTheGadgetOnce()
        {
            // The second identical Add logs "Already exists" and does not create a second gadget.
            var dumps = Dumps(Run(Add + "dump\n" + Add));
            Assert.Contains("0/1 name=\"HelloView\"", dumps[0]);
            Assert.Contains("changed. Created", Log);
            Assert.Contains("changed. Resumed", Log);
            Assert.Contains("Already exists", Log);
        }

        [Fact]
        public void MissingKeyOrUnknownGadgetCreatesNothing()
        {
            // Four failing adds: a missing class-name key, an unknown resource type, an unknown
            // class, and a gadget whose OnCreate throws.
            var dumps = Dumps(Run("appcontrol __K_CMD=ADD __K_RES_TYPE=SampleGadget\n"
                + "appcontrol __K_CMD=ADD __K_RES_TYPE=Nope __K_CLASS_NAME=X\n"
                + "appcontrol __K_CMD=ADD __K_RES_TYPE=SampleGadget __K_CLASS_NAME=SampleGadget.Nope\n"
                + "appcontrol __K_CMD=ADD __K_RES_TYPE=SampleGadget __K_CLASS_NAME=SampleGadget.BrokenGadget\ndump\n"));
            Assert.DoesNotContain("0/1", dumps[0]);
            Assert.Contains("KeyNotFoundException: No extra data for key __K_CLASS_NAME", Log);
            // Splitting on a word and subtracting one counts how often it occurs. Here it counts
            // the two ArgumentExceptions from the unknown resource type and the unknown class.
            Assert.Equal(2, Log.Split("ArgumentException").Length - 1);
            Assert.Contains("InvalidOperationException", Log);
        }

        [Fact]
        public void CommandsAndAppLifecycleReachTheGadget()
        {
            // The gadget resumes three times across Add, the RESUME command and the app resume. An
            // unknown command logs "Not supported", an appcontrol without __K_CMD throws
            // KeyNotFoundException, and EXIT ends the run before the final dump.
            var dumps = Dumps(Run(Add + "appcontrol __K_CMD=PAUSE\nappcontrol __K_CMD=RESUME\npause\nresume\n"
                + "appcontrol __K_CMD=FOO\nappcontrol\nappcontrol __K_CMD=REMOVE\ndump\nappcontrol __K_CMD=EXIT\ndump\n"));
            Assert.Equal(3, Log.Split("changed. Resumed").Length - 1);
            Assert.Contains("Not supported", Log);
            Assert.Contains("KeyNotFoundException: No extra data for key __K_CMD", Log);
            Assert.Contains("changed. Destroyed", Log);
            Assert.Single(dumps);
            Assert.DoesNotContain("HelloView", dumps[0]);
        }

        [Fact]
        public void TerminateRemovesTheGadget()
        {
            // The run ends when the script runs out, and terminating the app destroys the gadget
            // as the last logged change.
            Run(Add);
            Assert.EndsWith("changed. Destroyed", Log.Trim());
            // After the gadget is removed, the default layer holds exactly one child.
            Assert.Equal(1u, Tizen.NUI.Window.Instance.GetDefaultLayer().ChildCount);
        }
    }
}
