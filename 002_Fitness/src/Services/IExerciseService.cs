using System;
using System.Threading.Tasks;
using Tizen.Multimedia;

namespace Fitness.Services
{
    /// <summary>
    /// An exercise that is counted from camera frames during a timed workout.
    /// </summary>
    public interface IExerciseService
    {
        event EventHandler<ExerciseStateUpdatedEventArgs> ExerciseStateUpdated;

        event EventHandler<TimeLeftChangedEventArgs> TimeLeftChanged;

        event EventHandler WorkoutTimeEnded;

        TimeSpan Duration { get; set; }

        TimeSpan TimeLeft { get; }

        /// <summary>How long, in milliseconds, the bottom of a repetition must be held for it to count.</summary>
        int HoldTimeThreshold { get; set; }

        int Count { get; }

        int AverageScore { get; }

        Task DetectExercise(PreviewFrame previewFrame);

        void StartWorkout();

        void StopWorkout();

        /// <summary>Clears the repetitions, and the next start counts down the whole Duration again.</summary>
        void ResetWorkout();
    }
}
