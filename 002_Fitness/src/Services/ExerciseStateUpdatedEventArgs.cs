/*
 * Carries one analysis result to subscribers: the landmarks plus hold, count and score values,
 * with internal setters.
 */
using System;
using Tizen.Multimedia.Vision;

namespace Fitness.Services
{
    public class ExerciseStateUpdatedEventArgs : EventArgs
    {
        public Landmark[,] PoseLandmarks { get; internal set; }

        public int Hold { get; internal set; }

        public int Count { get; internal set; }

        public int Score { get; internal set; }
    }
}
