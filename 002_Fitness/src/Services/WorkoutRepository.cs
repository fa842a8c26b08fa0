/*
 * Holds one lazily created list of three squat workouts. The list is built on first use of
 * Instance and returned itself by every GetAll. Each workout's thumbnail and video paths come from
 * its media name under the application's resource directory.
 */
using System;
using System.Collections.Generic;
using Fitness.Models;
using Fitness.ViewModels;
using Tizen.Applications;

namespace Fitness.Services
{
    /// <summary>
    /// The workouts. GetAll gives the same instances every time, since the screens find a workout
    /// in the list by reference.
    /// </summary>
    public class WorkoutRepository
    {
        /// <summary>
        /// Lazy defers building the list, and reading the resource directory, until Instance is
        /// first read. In its default mode, only one instance is created even when threads race.
        /// </summary>
        private static readonly Lazy<WorkoutRepository> instance = new Lazy<WorkoutRepository>(() => new WorkoutRepository());
        private readonly List<WorkoutViewModel> workouts;

        private WorkoutRepository()
        {
            workouts = new List<WorkoutViewModel>
            {
                Create("1", "Squats", "Feet shoulder-width apart, bend the knees and come back up.", 60, DifficultyLevel.Easy, "squat_basic"),
                Create("2", "Squat hold", "Go down and hold the squat before you stand up again.", 90, DifficultyLevel.Medium, "squat_hold"),
                Create("3", "Jump squats", "Squat down, then jump up from the bottom of the squat.", 120, DifficultyLevel.Hard, "squat_jump"),
            };
        }

        public static WorkoutRepository Instance => instance.Value;

        /// <summary>
        /// Returns the list itself, not a copy, so a change made through it is seen by every later
        /// caller.
        /// </summary>
        public IList<WorkoutViewModel> GetAll() => workouts;

        /// <summary>
        /// For example, media "squat_basic" gives images/squat_basic.png and videos/squat_basic.mp4
        /// under the resource directory, and seconds 60 becomes a one-minute Duration.
        /// </summary>
        private static WorkoutViewModel Create(string id, string title, string description, int seconds, DifficultyLevel difficulty, string media)
        {
            string resource = Application.Current.DirectoryInfo.Resource;
            return new WorkoutViewModel
            {
                Id = id,
                Title = title,
                Description = description,
                Duration = TimeSpan.FromSeconds(seconds),
                Difficulty = difficulty,
                ThumbnailUrl = resource + "images/" + media + ".png",
                VideoUrl = resource + "videos/" + media + ".mp4",
            };
        }
    }
}
