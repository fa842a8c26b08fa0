/*
 * Drives the live workout screen. It owns the exercise service, copies its per-frame results and
 * countdown into bindable properties, and manages the summary dialog. Each dialog request (change
 * workout, try again, end, time up) first snapshots statistics from the service. It then sets the
 * dialog's commands and SummaryType, which selects the title, and shows it. Confirming a change or
 * retry goes through StartNewWorkout, which resets the countdown and service and sets State back
 * to Loading. Ending or time-up returns to the root page.
 */
using System;
using System.Windows.Input;
using Fitness.Models;
using Fitness.Services;
using Tizen.Multimedia.Vision;
using Tizen.NUI.Binding;

namespace Fitness.ViewModels
{
    public class ExercisingViewModel : ChangeWorkoutViewModel
    {
        /// <summary>
        /// Dialog titles, chosen by GetSummaryTitle from the SummaryType.
        /// </summary>
        private const string EndWorkoutSummaryTitle = "The current session will be stopped.";
        private const string ChangeWorkoutSummaryTitle = "Do you want to change workout?";
        private const string TryAgainSummaryTitle = "Do you want to try again?";
        private const string TimeIsUpSummaryTitle = "Great job!";
        private const string DefaultSummaryTitle = "Summary";
        private WorkoutState state;
        private int score;
        private int hold;
        private int repetitions;
        private Landmark[,] poseLandmarks;
        private bool isSummaryVisible;
        private ICommand summaryBackCommand;
        private ICommand summaryOkCommand;
        private string summaryTitle;
        private bool isUserInterfaceVisible = true;
        private TimeSpan timeLeft;
        private int totalCount;
        private TimeSpan totalTime;
        private int averageScore;
        private SummaryType summaryType;

        public string PauseResumeLabel { get; private set; } = "Pause";

        /// <summary>
        /// CurrentWorkout is set first so the navigation commands exist. The service is created
        /// with a 1200 hold threshold and the workout's duration, and its three events are wired to
        /// update this model.
        /// </summary>
        public ExercisingViewModel(WorkoutViewModel workoutViewModel)
        {
            PauseResumeWorkout = new Command(TriggerPauseResumeWorkout);
            TryAgain = new Command(ConfirmTryAgain);
            EndWorkout = new Command(ConfirmEndWorkout);

            CurrentWorkout = workoutViewModel;
            TimeLeft = workoutViewModel.Duration;
            SquatService = new SquatService
            {
                HoldTimeThreshold = 1200,
                Duration = CurrentWorkout.Duration
            };
            SquatService.ExerciseStateUpdated += OnSquatServiceExerciseStateUpdated;
            SquatService.WorkoutTimeEnded += OnSquatServiceWorkoutTimeEnded;
            SquatService.TimeLeftChanged += OnSquatServiceTimeLeftChanged;
        }

        /// <summary>
        /// Replaced for each dialog, so "back" either just closes it or also resumes play.
        /// </summary>
        public ICommand SummaryBackCommand
        {
            get
            {
                return summaryBackCommand;
            }

            private set
            {
                if (value != summaryBackCommand)
                {
                    summaryBackCommand = value;
                    RaisePropertyChanged(nameof(SummaryBackCommand));
                }
            }
        }

        public ICommand SummaryOkCommand
        {
            get
            {
                return summaryOkCommand;
            }

            private set
            {
                if (value != summaryOkCommand)
                {
                    summaryOkCommand = value;
                    RaisePropertyChanged(nameof(SummaryOkCommand));
                }
            }
        }

        public string SummaryTitle
        {
            get
            {
                return summaryTitle;
            }

            private set
            {
                if (value != summaryTitle)
                {
                    summaryTitle = value;
                    RaisePropertyChanged(nameof(SummaryTitle));
                }
            }
        }

        /// <summary>
        /// Compared by reference, so each new landmark array from the service raises a change even
        /// when its contents match.
        /// </summary>
        public Landmark[,] PoseLandmarks
        {
            get
            {
                return poseLandmarks;
            }

            private set
            {
                if (value != poseLandmarks)
                {
                    poseLandmarks = value;
                    RaisePropertyChanged(nameof(PoseLandmarks));
                }
            }
        }

        /// <summary>
        /// AverageScore, TotalTime and TotalCount are summary figures written only by
        /// UpdateStatistics, not by live frame updates.
        /// </summary>
        public int AverageScore
        {
            get
            {
                return averageScore;
            }

            private set
            {
                if (value != averageScore)
                {
                    averageScore = value;
                    RaisePropertyChanged(nameof(AverageScore));
                }
            }
        }

        public TimeSpan TotalTime
        {
            get
            {
                return totalTime;
            }

            private set
            {
                if (value != totalTime)
                {
                    totalTime = value;
                    RaisePropertyChanged(nameof(TotalTime));
                }
            }
        }

        public int TotalCount
        {
            get
            {
                return totalCount;
            }

            private set
            {
                if (value != totalCount)
                {
                    totalCount = value;
                    RaisePropertyChanged(nameof(TotalCount));
                }
            }
        }

        /// <summary>
        /// Score, Repetitions and Hold are live values refreshed by each ExerciseStateUpdated
        /// event.
        /// </summary>
        public int Score
        {
            get
            {
                return score;
            }

            private set
            {
                if(value != score)
                {
                    score = value;
                    RaisePropertyChanged(nameof(Score));
                }
            }
        }

        public int Repetitions 
        {
            get
            {
                return repetitions;
            }

            private set
            {
                if(value != repetitions)
                {
                    repetitions = value;
                    RaisePropertyChanged(nameof(Repetitions));
                }
            }
        }

        public int Hold
        {
            get
            {
                return hold;
            }

            private set
            {
                if(value != hold)
                {
                    hold = value;
                    RaisePropertyChanged(nameof(Hold));
                }
            }
        }

        /// <summary>
        /// Starts at the workout's duration and then follows the service's TimeLeftChanged reports.
        /// </summary>
        public TimeSpan TimeLeft
        {
            get
            {
                return timeLeft;
            }

            private set
            {
                if (timeLeft != value)
                {
                    timeLeft = value;
                    RaisePropertyChanged(nameof(TimeLeft));
                }
            }
        }

        /// <summary>
        /// Written by the pause/resume command, by the change-workout dialog (OnHold, then back to
        /// Playing) and by StartNewWorkout (Loading).
        /// </summary>
        public WorkoutState State
        {
            get
            {
                return state;
            }
            set
            {
                if(state != value)
                {
                    state = value;
                    RaisePropertyChanged(nameof(State));
                }
            }
        }

        public ICommand Pause { get; private set; }

        public string WorkoutVideoUrl { get; private set; }

        public string PreviewVideoUrl { get; private set; }

        public bool IsSummaryVisible
        {
            get
            {
                return isSummaryVisible;
            }

            private set
            {
                if (value != isSummaryVisible)
                {
                    isSummaryVisible = value;
                    RaisePropertyChanged(nameof(IsSummaryVisible));
                }
            }
        }

        public bool IsUserInterfaceVisible
        {
            get
            {
                return isUserInterfaceVisible;
            }
            set
            {
                if (value != isUserInterfaceVisible)
                {
                    isUserInterfaceVisible = value;
                    RaisePropertyChanged(nameof(IsUserInterfaceVisible));
                }
            }
        }

        public ICommand PauseResumeWorkout { get; private set; }

        public ICommand TryAgain { get; private set; }

        public ICommand EndWorkout { get; private set; }

        public IExerciseService SquatService { get; private set; }

        /// <summary>
        /// Setting a new type also replaces SummaryTitle via GetSummaryTitle. Setting the same type
        /// again leaves the title as it is.
        /// </summary>
        public SummaryType SummaryType
        {
            get
            {
                return summaryType;
            }

            private set
            {
                if(value != summaryType)
                {
                    summaryType = value;
                    SummaryTitle = GetSummaryTitle(summaryType);
                }
            }
        }

        /// <summary>
        /// Same bounds as the base version, but the step asks for confirmation through the summary
        /// dialog instead of moving at once.
        /// </summary>
        protected override ICommand GetGoPrevious()
        {
            if (Workouts.IndexOf(CurrentWorkout) - 1 < 0)
            {
                return null;
            }

            return new Command(() =>
            {
                ConfirmChangeWorkout(-1);
            });
        }

        protected override ICommand GetGoNext()
        {
            if (Workouts.IndexOf(CurrentWorkout) + 1 >= Workouts.Count)
            {
                return null;
            }

            return new Command(() =>
            {
                ConfirmChangeWorkout(1);
            });
        }

        /// <summary>
        /// A playing workout is put OnHold while the dialog is open, and "back" resumes it;
        /// otherwise "back" only closes the dialog. The offset is captured in the OK command and
        /// applied only on confirmation.
        /// </summary>
        private void ConfirmChangeWorkout(int offset)
        {
            UpdateStatistics();
            if (State == WorkoutState.Playing)
            {
                State = WorkoutState.OnHold;
                SummaryBackCommand = new Command(ExecuteCloseSummaryAndPlay);
            }
            else
            {
                SummaryBackCommand = new Command(ExecuteCloseSummary);
            }

            SummaryOkCommand = new Command(
                () =>
                {
                    ExecuteChangeWorkout(offset);
                });

            SummaryType = SummaryType.ChangeWorkout;
            IsSummaryVisible = true;
        }

        private void ExecuteCloseSummaryAndPlay()
        {
            State = WorkoutState.Playing;
            ExecuteCloseSummary();
        }

        private void ExecuteCloseSummary()
        {
            IsSummaryVisible = false;
        }

        /// <summary>
        /// Offset 0 keeps the same workout, which is how try-again restarts it. An out-of-range
        /// index also keeps it, and either way the session restarts.
        /// </summary>
        private void ExecuteChangeWorkout(int offset = 0)
        {
            int index = Workouts.IndexOf(CurrentWorkout) + offset;
            if (index >= 0 && index < Workouts.Count)
            {
                CurrentWorkout = Workouts[index];
            }

            StartNewWorkout();
        }

        /// <summary>
        /// Duration is given to the service before ResetWorkout, so the service holds the new
        /// workout's length when it is reset. TimeLeft here is the screen's copy, later kept in
        /// step by TimeLeftChanged.
        /// </summary>
        private void StartNewWorkout()
        {
            TimeLeft = CurrentWorkout.Duration;
            SquatService.Duration = CurrentWorkout.Duration;
            SquatService.ResetWorkout();
            State = WorkoutState.Loading;
            IsSummaryVisible = false;
        }

        /// <summary>
        /// Unknown types log a warning and fall back to the generic title.
        /// </summary>
        private string GetSummaryTitle(SummaryType type)
        {
            switch(type)
            {
                case SummaryType.EndWorkout: return EndWorkoutSummaryTitle;
                case SummaryType.ChangeWorkout: return ChangeWorkoutSummaryTitle;
                case SummaryType.TryAgain: return TryAgainSummaryTitle;
                case SummaryType.TimeIsUp: return TimeIsUpSummaryTitle;
                default:
                    Logger.Warn($"Unable to find summary title for type: {type}");
                    return DefaultSummaryTitle;
            }
        }

        /// <summary>
        /// The service's Count maps to Repetitions, and each property raises a change only when its
        /// value differs.
        /// </summary>
        private void OnSquatServiceExerciseStateUpdated(object sender, ExerciseStateUpdatedEventArgs e)
        {
            PoseLandmarks = e.PoseLandmarks;
            Score = e.Score;
            Repetitions = e.Count;
            Hold = e.Hold;
        }

        /// <summary>
        /// Opens the time-up summary.
        /// </summary>
        private void OnSquatServiceWorkoutTimeEnded(object sender, EventArgs e)
        {
            ConfirmTimeIsUp();
        }
        private void OnSquatServiceTimeLeftChanged(object sender, TimeLeftChangedEventArgs e)
        {
            TimeLeft = e.TimeLeft;
        }

        /// <summary>
        /// Only Paused and Playing toggle; in Loading or OnHold the command does nothing.
        /// </summary>
        private void TriggerPauseResumeWorkout()
        {
            if(State == WorkoutState.Paused)
            {
                State = WorkoutState.Playing;
            }
            else if(State == WorkoutState.Playing)
            {
                State = WorkoutState.Paused;
            }
        }

        /// <summary>
        /// Try again leaves State unchanged, and OK restarts the same workout via offset 0.
        /// </summary>
        private void ConfirmTryAgain()
        {
            UpdateStatistics();
            SummaryBackCommand = new Command(ExecuteCloseSummary);
            SummaryOkCommand = new Command(
                () =>
                {
                    ExecuteChangeWorkout();
                });
            SummaryType = SummaryType.TryAgain;
            IsSummaryVisible = true;
        }

        private void ConfirmEndWorkout()
        {
            UpdateStatistics();
            SummaryBackCommand = new Command(ExecuteCloseSummary);
            SummaryOkCommand = new Command(NavigationService.Instance.PopToRoot);
            SummaryType = SummaryType.EndWorkout;
            IsSummaryVisible = true;
        }

        /// <summary>
        /// OK returns to the root page.
        /// </summary>
        private void ConfirmTimeIsUp()
        {
            UpdateStatistics();
            SummaryOkCommand = new Command(NavigationService.Instance.PopToRoot);
            SummaryType = SummaryType.TimeIsUp;
            IsSummaryVisible = true;
        }

        /// <summary>
        /// Snapshot taken whenever a dialog opens. Elapsed time is the service's Duration minus its
        /// TimeLeft, so 60 s with 45 s left gives 15 s.
        /// </summary>
        private void UpdateStatistics()
        {
            TotalCount = SquatService.Count;
            AverageScore = SquatService.AverageScore;
            TotalTime = SquatService.Duration.Subtract(SquatService.TimeLeft);
        }
    }
}
