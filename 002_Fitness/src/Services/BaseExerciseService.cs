/*
 * Runs pose detection on camera preview frames and times a workout session, leaving the exercise
 * rules to subclasses. DetectExercise(PreviewFrame) analyses one frame at a time and passes the
 * landmarks to the abstract DetectExercise overload. StartWorkout builds a one-second NUI timer on
 * first use. That timer counts TimeLeft down from Duration, raising TimeLeftChanged and then
 * WorkoutTimeEnded. The workoutStopped flag, set by StopWorkout and cleared by StartWorkout, also
 * gates frame results, so landmarks that arrive after a stop are dropped. Duration must be set
 * before the first StartWorkout, because the timer copies it only once.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Multimedia;
using Tizen.Multimedia.Vision;
using Tizen.NUI;
using Timer = Tizen.NUI.Timer;

namespace Fitness.Services
{
    public abstract class BaseExerciseService
    {
        private const int TimedUpdateFrequencyInMilliseconds = 1000;
        /// <summary>
        /// 0 when idle and 1 while a frame is being analysed. It is swapped atomically, so
        /// overlapping frame callbacks can't start a second inference.
        /// </summary>
        private int isInferencing;
        private TimeSpan timeLeft;
        private TimeSpan duration;
        private Timer timer;
        private bool timerConfigured;
        private bool workoutStopped;

        private readonly PoseDetector poseDetector = new PoseDetector();

        public event EventHandler<TimeLeftChangedEventArgs> TimeLeftChanged;

        public event EventHandler WorkoutTimeEnded;

        public TimeSpan Duration
        {
            get
            {
                return duration;
            }
            set
            {
                duration = value;
            }
        }

        public TimeSpan TimeLeft
        {
            get
            {
                return timeLeft;
            }
        }

        /// <summary>
        /// Once true, StartWorkout skips ConfigureTimer and TimeLeft keeps counting from where it
        /// was. A subclass can clear it so the next StartWorkout runs ConfigureTimer again and
        /// re-reads Duration.
        /// </summary>
        protected bool TimerConfigured
        {
            get
            {
                return timerConfigured;
            }
            set
            {
                timerConfigured = value;
            }
        }

        public async Task DetectExercise(PreviewFrame previewFrame)
        {
                var previewFrameTimer = new Stopwatch();
                previewFrameTimer.Start();

            // A frame that arrives while another is still being analysed is dropped here. It
            // returns before the try block, so it logs no timing and leaves the flag untouched.
            if (Interlocked.Exchange(ref isInferencing, 1) != 0)
            {
                return;
            }

            try
            {
                if (!(previewFrame.Plane is TriplePlane))
                {
                    throw new Exception($"Unsupported plane type: {previewFrame.Plane.GetType()}");
                }

                var plane = previewFrame.Plane as TriplePlane;
                var frameHeight = (uint)(previewFrame.Resolution.Height);
                var frameWidth = (uint)(previewFrame.Resolution.Width);

                Landmark[,] poseLandmarks = await poseDetector.Detect(plane, frameHeight, frameWidth);

                // StopWorkout may have run during the await, and landmarks for a stopped workout
                // are discarded.
                if (workoutStopped)
                {
                    return;
                }

                DetectExercise(poseLandmarks);
            }
            catch (Exception e)
            {
                // Errors, including an unsupported plane type, are logged and not rethrown, so the
                // returned task completes normally.
                Logger.Error(e.Message + Environment.NewLine + e.StackTrace);
            }
            finally
            {
                previewFrameTimer.Stop();
                Logger.Debug($"total time {previewFrameTimer.ElapsedMilliseconds} msec");
                // Releases the guard in every outcome, including errors and the stopped case, so
                // the next frame can be processed.
                _ = Interlocked.Exchange(ref isInferencing, 0);
            }
        }

        public void StartWorkout()
        {
            if (!TimerConfigured)
            {
                ConfigureTimer();
            }

            timer?.Start();
            workoutStopped = false;
        }

        public void StopWorkout()
        {
            timer?.Stop();
            workoutStopped = true;
        }

        protected abstract void DetectExercise(Landmark[,] landmarks);

        private void ConfigureTimer()
        {
            timer = new Timer(TimedUpdateFrequencyInMilliseconds);
            timeLeft = Duration;

            // Each tick, a TimeLeft already at zero stops the workout and fires WorkoutTimeEnded;
            // otherwise one second is subtracted and reported. With Duration 3 s the ticks report
            // 2, 1 and 0, and the fourth tick ends the workout.
            timer.Tick += (object sender, Timer.TickEventArgs args) =>
            {
                if (timeLeft.CompareTo(TimeSpan.FromSeconds(0)) <= 0)
                {
                    StopWorkout();
                    WorkoutTimeEnded?.Invoke(this, EventArgs.Empty);
                    return true;
                }

                timeLeft = timeLeft.Subtract(TimeSpan.FromSeconds(1));
                TimeLeftChanged?.Invoke(this, new TimeLeftChangedEventArgs() { TimeLeft = timeLeft });
                return true;
            };

            TimerConfigured = true;
        }
    }
}
