using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.Multimedia;
using Tizen.Multimedia.Vision;

namespace Fitness.Services
{
    /// <summary>
    /// Counts squats from the legs' landmarks. Each leg's thigh height (hip to knee) is compared
    /// with its shin height (knee to foot): a standing body gives about 1, a squat near 0. Below
    /// DownRatio the squat is down; back above UpRatio it has come up, and it counts when the
    /// bottom was held for HoldTimeThreshold milliseconds of the frames' own time. A counted
    /// repetition scores its depth: 100 at the lowest ratio 0 or below, less for a shallower one.
    /// </summary>
    public class SquatService : BaseExerciseService, IExerciseService
    {
        private const float DownRatio = 0.5f;
        private const float UpRatio = 0.8f;

        private readonly List<int> scores = new List<int>();
        private TimeSpan frameTime;
        private TimeSpan downSince;
        private bool isDown;
        private float lowestRatio;
        private int hold;
        private int score;

        public event EventHandler<ExerciseStateUpdatedEventArgs> ExerciseStateUpdated;

        public int HoldTimeThreshold { get; set; }

        public int Count { get; private set; }

        public int AverageScore => scores.Count == 0 ? 0 : (int)Math.Round(scores.Average());

        /// <summary>Keeps the frame's time stamp for the hold, then detects as every exercise does.</summary>
        Task IExerciseService.DetectExercise(PreviewFrame previewFrame)
        {
            frameTime = previewFrame.TimeStamp;
            return DetectExercise(previewFrame);
        }

        public void ResetWorkout()
        {
            StopWorkout();
            TimerConfigured = false;
            scores.Clear();
            Count = 0;
            isDown = false;
            hold = 0;
            score = 0;
            RaiseExerciseStateUpdated(null);
        }

        protected override void DetectExercise(Landmark[,] landmarks)
        {
            float? ratio = LegRatio(landmarks);
            if (ratio != null)
            {
                if (!isDown && ratio < DownRatio)
                {
                    isDown = true;
                    downSince = frameTime;
                    lowestRatio = ratio.Value;
                    hold = 0;
                }
                else if (isDown)
                {
                    lowestRatio = Math.Min(lowestRatio, ratio.Value);
                    hold = (int)(frameTime - downSince).TotalMilliseconds;
                    if (ratio > UpRatio)
                    {
                        isDown = false;
                        if (hold >= HoldTimeThreshold)
                        {
                            Count++;
                            score = Math.Clamp((int)Math.Round((1 - lowestRatio) * 100), 0, 100);
                            scores.Add(score);
                        }
                        hold = 0;
                    }
                }
            }

            RaiseExerciseStateUpdated(landmarks);
        }

        private void RaiseExerciseStateUpdated(Landmark[,] landmarks)
        {
            ExerciseStateUpdated?.Invoke(this, new ExerciseStateUpdatedEventArgs
            {
                PoseLandmarks = landmarks,
                Hold = hold,
                Count = Count,
                Score = score,
            });
        }

        /// <summary>The mean thigh to shin ratio of the legs found, or null when no leg is.</summary>
        private static float? LegRatio(Landmark[,] landmarks)
        {
            var ratios = new List<float>();
            foreach (var (hip, knee, foot) in new[]
            {
                (PoseDetector.BodyPart.RightUpLeg, PoseDetector.BodyPart.RightLowLeg, PoseDetector.BodyPart.RightFoot),
                (PoseDetector.BodyPart.LeftUpLeg, PoseDetector.BodyPart.LeftLowLeg, PoseDetector.BodyPart.LeftFoot),
            })
            {
                Landmark h = landmarks[0, (int)hip], k = landmarks[0, (int)knee], f = landmarks[0, (int)foot];
                float shin = f.Location.Y - k.Location.Y;
                if (h.Score > 0 && k.Score > 0 && f.Score > 0 && shin > 0)
                {
                    ratios.Add((k.Location.Y - h.Location.Y) / shin);
                }
            }
            return ratios.Count == 0 ? null : ratios.Average();
        }
    }
}
