/*
 * Builds two 64x64 PPM pictures of a body, one standing and one squatting, as temp files for each
 * test instance, then drives Fitness.Program through Device.Run with scripts of host commands. The
 * tests check the dump blocks by view index path, reading quoted text with Text. Frame commands
 * feed the pictures to the program, and wait commands move its clock. The final theory checks
 * ExceptionFactory on its own, outside any run.
 */
using System;
using System.IO;
using System.Linq;
using Fitness.Utils;
using Tizen.Internals.Errors;
using Xunit;
using static Tests.Device;

namespace Tests
{
    public class FitnessTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so each test writes
        /// its own pair of picture files and Dispose removes them.
        /// </summary>
        private readonly string Stand = Picture(squat: false), Squat = Picture(squat: true);
        // The countdown takes 7.5 s; then the session plays.
        private const string Start = "click StartWorkout\nwait 7500\n";

        /// <summary>A 64x64 PPM picture of a body: one 2x2 dot of each part's marker colour.</summary>
        private static string Picture(bool squat)
        {
            // The palette is indexed by body part and then by colour channel. It must have at
            // least 14 entries with 3 components each, or the copy loop below goes out of range.
            int[][] colours = Tizen.Multimedia.Vision.PoseLandmarkDetector.Palette;
            // Only the two hip points use this value. The y moves from 28 to 40 when squatting,
            // while the knees and ankles stay where they are.
            int hip = squat ? 40 : 28;
            // Each entry is an {x, y} pair, in palette order, giving the top-left corner of that
            // part's dot.
            int[][] points =
            {
                new[] { 32, 4 }, new[] { 32, 10 }, new[] { 26, 12 }, new[] { 22, 20 }, new[] { 20, 28 }, new[] { 38, 12 }, new[] { 42, 20 },
                new[] { 44, 28 }, new[] { 28, hip }, new[] { 28, 42 }, new[] { 28, 58 }, new[] { 36, hip }, new[] { 36, 42 }, new[] { 36, 58 },
            };
            // 64*64*3 = 12288 bytes of row-major RGB. Every pixel that no dot covers stays zero,
            // which is black.
            var pixels = new byte[64 * 64 * 3];
            for (int part = 0; part < points.Length; part++)
            {
                // d walks the 2x2 dot: d / 2 gives the row offsets 0,0,1,1 and d % 2 gives the
                // column offsets 0,1,0,1.
                for (int d = 0; d < 4; d++)
                {
                    // Byte offset of a pixel is (y * 64 + x) * 3. For example, part 0 at (32, 4)
                    // with d = 3 gives ((4 + 1) * 64 + 32 + 1) * 3 = 1059.
                    int at = ((points[part][1] + d / 2) * 64 + points[part][0] + d % 2) * 3;
                    for (int c = 0; c < 3; c++) pixels[at + c] = (byte)colours[part][c];
                }
            }
            // The GUID keeps the name unique, so two instances never write to or delete the same
            // file.
            string path = Path.Combine(Path.GetTempPath(), (squat ? "squat-" : "stand-") + Guid.NewGuid().ToString("N") + ".ppm");
            // The P6 header (binary PPM, width and height 64, max value 255) is written as ASCII
            // and followed directly by the raw pixel bytes.
            File.WriteAllBytes(path, System.Text.Encoding.ASCII.GetBytes("P6\n64 64\n255\n").Concat(pixels).ToArray());
            return path;
        }

        public void Dispose()
        {
            File.Delete(Stand);
            File.Delete(Squat);
        }

        /// <summary>
        /// Each call builds a new Fitness.Program and keeps only the dump blocks, so any output
        /// outside a dump is dropped.
        /// </summary>
        private static string[] Run(string script) => Dumps(Device.Run(new Fitness.Program(), script));

        /// <summary>
        /// If the matched line has no text attribute, or no line matches and Line returns "", the
        /// Split yields one element and indexing [1] throws.
        /// </summary>
        private static string Text(string dump, string path) => Line(dump, path).Split("text=\"")[1].Split('"')[0];

        [Fact]
        public void MainScreenListsWorkoutsWithFirstSelectedAndExitQuits()
        {
            // Squat hold is clicked twice in a row to check that selecting it again leaves it
            // selected. The dump after Exit never appears, so exactly two dumps prove that Exit
            // ends the run.
            var dumps = Run("dump\nclick Squat hold\nclick Squat hold\ndump\nclick Exit\ndump\n");
            Assert.Equal(2, dumps.Length);
            Assert.Contains("selected=True", Line(dumps[0], "Squats"));
            Assert.Contains("selected=False", Line(dumps[0], "Jump squats"));
            Assert.Contains("selected=True", Line(dumps[1], "Squat hold"));
            Assert.Contains("selected=False", Line(dumps[1], "Squats"));
        }

        [Fact]
        public void PreviewStepsThroughWorkoutsAndSkipStartsCurrent()
        {
            // Two Next steps reach Jump squats and disable PreviewNext, and PreviewBack closes the
            // preview. The preview is then reopened, and one Next followed by Skip starts Squat
            // hold with its video not playing.
            var dumps = Run("click WatchPreview\ndump\nclick PreviewNext\nclick PreviewNext\ndump\nclick PreviewBack\ndump\n"
                + "click WatchPreview\nclick PreviewNext\nclick Skip\ndump\n");
            Assert.Equal("Squats", Text(dumps[0], "0/0/1/0"));
            Assert.Contains("squat_basic.mp4 playing=True", dumps[0]);
            Assert.Contains("enabled=False", Line(dumps[0], "PreviewPrevious"));
            Assert.Equal("Jump squats", Text(dumps[1], "0/0/1/0"));
            Assert.Contains("enabled=False", Line(dumps[1], "PreviewNext"));
            Assert.DoesNotContain("ExercisePreviewView", dumps[2]);
            Assert.Contains("ExercisingView 0/0/2", dumps[3]);
            Assert.Equal("Squat hold", Text(dumps[3], "0/0/2/0"));
            Assert.Contains("playing=False", dumps[3]);
        }

        [Fact]
        public void CountdownThenPlayingWithTimeFalling()
        {
            // The dumps fall at 0, 1500, 6000, 7500 and 9500 ms after the click. The label shows
            // "get ready", then "3", then "GO!", changing height from 150 to 500 to 350. Time left
            // then drops from 1:00 to 0:58 over the last 2000 ms.
            var dumps = Run("click StartWorkout\ndump\nwait 1500\ndump\nwait 4500\ndump\nwait 1500\ndump\nwait 2000\ndump\n");
            Assert.Equal("get ready", Text(dumps[0], "0/0/1/1/0"));
            Assert.Contains("size=1920x150 ", Line(dumps[0], "0/0/1/1/0"));
            Assert.Equal("3", Text(dumps[1], "0/0/1/1/0"));
            Assert.Contains("size=1920x500 ", Line(dumps[1], "0/0/1/1/0"));
            Assert.Equal("GO!", Text(dumps[2], "0/0/1/1/0"));
            Assert.Contains("size=1920x350 ", Line(dumps[2], "0/0/1/1/0"));
            Assert.Equal("Time left 1:00", Text(dumps[3], "0/0/1/1/1"));
            Assert.Equal("Time left 0:58", Text(dumps[4], "0/0/1/1/1"));
        }

        [Fact]
        public void FramesCountHeldSquatsWithHoldAndScore()
        {
            // The squat and stand frames sent before Start add no repetition. After Start, a squat
            // held 1500 ms shows the hold and the stand then counts one repetition. A later squat
            // held only 1000 ms leaves the count at 1.
            var dumps = Run($"frame {Squat}\nframe {Stand}\n{Start}frame {Stand}\nframe {Squat}\nwait 1500\nframe {Squat}\ndump\nframe {Stand}\ndump\n"
                + $"frame {Squat}\nwait 1000\nframe {Stand}\ndump\n");
            Assert.Equal("Hold 1500 ms", Text(dumps[0], "0/0/1/1/3"));
            Assert.Equal("Repetitions 1", Text(dumps[1], "0/0/1/1/2"));
            Assert.Equal("Score 88", Text(dumps[1], "0/0/1/1/4"));
            Assert.Equal("Repetitions 1", Text(dumps[2], "0/0/1/1/2"));
        }

        [Fact]
        public void PauseStopsTheClockAndResumeGoesOn()
        {
            // Pause is clicked as soon as the session plays. Three paused seconds leave 1:00 and
            // the button reads Resume; one second after resuming the clock shows 0:59 and the
            // button reads Pause again.
            var dumps = Run(Start + "click PauseResume\nwait 3000\ndump\nclick PauseResume\nwait 1000\ndump\n");
            Assert.Equal("Time left 1:00", Text(dumps[0], "0/0/1/1/1"));
            Assert.Equal("Resume", Text(dumps[0], "PauseResume"));
            Assert.Equal("Time left 0:59", Text(dumps[1], "0/0/1/1/1"));
            Assert.Equal("Pause", Text(dumps[1], "PauseResume"));
        }

        [Fact]
        public void TryAgainSummaryRestartsFromLoadingOrCloses()
        {
            // One repetition is a squat held 2000 ms, then a stand. SummaryBack hides the dialog
            // and keeps the count. TryAgain followed by SummaryOk restarts the countdown with the
            // time, repetitions and score reset.
            var dumps = Run($"{Start}frame {Squat}\nwait 2000\nframe {Squat}\nframe {Stand}\nclick TryAgain\ndump\nclick SummaryBack\ndump\nclick TryAgain\nclick SummaryOk\ndump\n");
            Assert.Equal("Do you want to try again?", Text(dumps[0], "0/0/1/1/6/0"));
            Assert.Equal("Count 1, average score 88, time 0:02", Text(dumps[0], "0/0/1/1/6/1"));
            Assert.Contains("visible=False", Line(dumps[1], "0/0/1/1/6"));
            Assert.Equal("get ready", Text(dumps[2], "0/0/1/1/0"));
            Assert.Equal("Repetitions 1", Text(dumps[1], "0/0/1/1/2"));
            Assert.Equal("Time left 1:00", Text(dumps[2], "0/0/1/1/1"));
            Assert.Equal("Repetitions 0", Text(dumps[2], "0/0/1/1/2"));
            Assert.Equal("Score 0", Text(dumps[2], "0/0/1/1/4"));
            Assert.Contains("visible=False", Line(dumps[2], "0/0/1/1/6"));
        }

        [Fact]
        public void ChangeWorkoutConfirmsHoldsAndSwitches()
        {
            // While the change-workout dialog is up for 2000 ms the clock stays at 1:00; after
            // SummaryBack, 1000 ms gives 0:59. Confirming switches to Squat hold, whose time after
            // the 7500 ms countdown is 1:30.
            var dumps = Run(Start + "click Next\nwait 2000\ndump\nclick SummaryBack\nwait 1000\ndump\nclick Next\nclick SummaryOk\ndump\nwait 7500\ndump\n");
            Assert.Equal("Do you want to change workout?", Text(dumps[0], "0/0/1/1/6/0"));
            Assert.Equal("Time left 1:00", Text(dumps[0], "0/0/1/1/1"));
            Assert.Equal("Time left 0:59", Text(dumps[1], "0/0/1/1/1"));
            Assert.Equal("Squat hold", Text(dumps[2], "0/0/1/0"));
            Assert.Equal("get ready", Text(dumps[2], "0/0/1/1/0"));
            Assert.Equal("Time left 1:30", Text(dumps[3], "0/0/1/1/1"));
            Assert.DoesNotContain("enabled=False", Line(dumps[3], "Previous"));
        }

        [Fact]
        public void EndWorkoutReturnsToMain()
        {
            // EndWorkout asks for confirmation, and SummaryOk leaves the session for MainView at
            // 0/0/0.
            var dumps = Run(Start + "click EndWorkout\ndump\nclick SummaryOk\ndump\n");
            Assert.Equal("The current session will be stopped.", Text(dumps[0], "0/0/1/1/6/0"));
            Assert.DoesNotContain("ExercisingView", dumps[1]);
            Assert.Contains("MainView 0/0/0", dumps[1]);
        }

        [Fact]
        public void TimeUpShowsGreatJobSummary()
        {
            // One counted repetition: squat, hold 2000 ms, squat again, stand.
            string squat = $"frame {Squat}\nwait 2000\nframe {Squat}\nframe {Stand}\n";
            // 2000 ms of the first repetition plus 58000 ms makes the full minute, yet the summary
            // is still hidden at 0:00. After another 1000 ms and a second squat sequence the
            // summary shows, and the count stays 1.
            var dumps = Run($"{Start}{squat}wait 58000\ndump\nwait 1000\n{squat}dump\nclick SummaryOk\ndump\n");
            Assert.Equal("Time left 0:00", Text(dumps[0], "0/0/1/1/1"));
            Assert.Contains("visible=False", Line(dumps[0], "0/0/1/1/6"));
            Assert.Equal("Great job!", Text(dumps[1], "0/0/1/1/6/0"));
            Assert.Equal("Count 1, average score 88, time 1:00", Text(dumps[1], "0/0/1/1/6/1"));
            Assert.Equal("Repetitions 1", Text(dumps[1], "0/0/1/1/2"));
            Assert.DoesNotContain("ExercisingView", dumps[2]);
        }

        /// <summary>
        /// Each named code maps to its own exception type. A code outside those cases, here -5,
        /// falls back to plain Exception.
        /// </summary>
        [Theory]
        [InlineData(ErrorCode.InvalidParameter, typeof(ArgumentException))]
        [InlineData(ErrorCode.OutOfMemory, typeof(OutOfMemoryException))]
        [InlineData(ErrorCode.NotSupported, typeof(NotSupportedException))]
        [InlineData(ErrorCode.InvalidOperation, typeof(InvalidOperationException))]
        [InlineData(ErrorCode.PermissionDenied, typeof(UnauthorizedAccessException))]
        [InlineData((ErrorCode)(-5), typeof(Exception))]
        public void ErrorCodeMapsToException(ErrorCode code, Type expected)
        {
            // The message must match ErrorFacts for the same code, so both calls take the code as
            // an int.
            Exception e = ExceptionFactory.GetException((int)code);
            Assert.Equal(expected, e.GetType());
            Assert.Equal(ErrorFacts.GetErrorMessage((int)code), e.Message);
        }
    }
}
