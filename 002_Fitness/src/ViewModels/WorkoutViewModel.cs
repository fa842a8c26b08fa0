/*
 * Holds one workout's catalogue data, such as Id for preview navigation and Duration for timing a
 * session. These are plain auto-properties, and their setters raise no change notification.
 */
using System;
using Fitness.Models;

namespace Fitness.ViewModels
{
    public class WorkoutViewModel : BaseViewModel
    {
        public WorkoutViewModel()
        {
        }

        public string Id { get; set; }

        public int Score { get; private set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public TimeSpan Duration { get; set; }

        public DifficultyLevel Difficulty { get; set; }

        public bool Favourite { get; set; }

        public string ThumbnailUrl { get; set; }

        public string VideoUrl { get; set; }
    }
}
