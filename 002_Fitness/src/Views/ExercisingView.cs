/*
 * Drives one workout session on screen. The constructor lays out the progress labels, the command
 * buttons and a summary panel, subscribes to the view model, then opens the front camera and
 * starts its preview. Preview frames reach the squat service only while the state is Playing and
 * the summary is hidden. Each state change starts or stops the service's workout. Entering Loading
 * runs a fresh countdown, and when that countdown's text turns empty the state switches to
 * Playing.
 */
using System;
using System.ComponentModel;
using Fitness.Models;
using Fitness.ViewModels;
using Tizen.Multimedia;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace Fitness.Views
{
    /// <summary>
    /// A session: the countdown, then the front camera's frames go to the squat service while
    /// playing with no summary shown; time left, repetitions, hold and score; and the summary that
    /// the view model opens.
    /// </summary>
    internal class ExercisingView : Screen
    {
        private readonly ExercisingViewModel viewModel;
        private readonly Camera camera;
        private readonly TextLabel countdown, timeLeft, repetitions, hold, score;
        private readonly Button pauseResume;
        private readonly View summary;
        private readonly TextLabel summaryTitle, summaryStatistics;
        /// <summary>
        /// Null until the first Loading state; each later Loading replaces it with a new one.
        /// </summary>
        private LoadingViewModel loading;

        public ExercisingView(WorkoutViewModel workout) : base(workout.Title)
        {
            viewModel = new ExercisingViewModel(workout);

            countdown = Label(Column);
            timeLeft = Label(Column);
            repetitions = Label(Column);
            hold = Label(Column);
            score = Label(Column);
            View buttons = Row(Column);
            // Each button gets a function, not a command, so every click and every
            // UpdateCommandButtons call reads the view model's command as it is at that moment.
            pauseResume = CommandButton(buttons, "PauseResume", viewModel.PauseResumeLabel, () => viewModel.PauseResumeWorkout);
            CommandButton(buttons, "TryAgain", "Try again", () => viewModel.TryAgain);
            CommandButton(buttons, "EndWorkout", "End workout", () => viewModel.EndWorkout);
            CommandButton(buttons, "Previous", "Previous", () => viewModel.PreviousWorkout);
            CommandButton(buttons, "Next", "Next", () => viewModel.NextWorkout);

            summary = new View { Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical } };
            Column.Add(summary);
            summaryTitle = Label(summary);
            summaryStatistics = Label(summary);
            View summaryButtons = Row(summary);
            CommandButton(summaryButtons, "SummaryBack", "Back", () => viewModel.SummaryBackCommand);
            CommandButton(summaryButtons, "SummaryOk", "OK", () => viewModel.SummaryOkCommand);

            viewModel.PropertyChanged += OnViewModelPropertyChanged;
            // Fills the labels and sets the summary's visibility once, since no property change
            // has been raised yet.
            ShowProgress();
            ShowSummary();

            camera = new Camera(CameraDevice.Front);
            camera.Preview += OnCameraPreview;
            camera.StartPreview();
            // Called once by hand so the service and the Pause/Resume text match the starting
            // state; a view model that starts in Loading begins its countdown here.
            OnStateChanged();
        }

        private void OnCameraPreview(object sender, PreviewEventArgs e)
        {
            if (viewModel.State == WorkoutState.Playing && !viewModel.IsSummaryVisible)
            {
                // The returned value is discarded; the preview handler does not wait for detection
                // to finish.
                _ = viewModel.SquatService.DetectExercise(e.Preview);
            }
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ExercisingViewModel.State):
                    OnStateChanged();
                    break;
                case nameof(ExercisingViewModel.CurrentWorkout):
                    AppBar.Title = viewModel.CurrentWorkout.Title;
                    break;
                case nameof(ExercisingViewModel.IsSummaryVisible):
                case nameof(ExercisingViewModel.SummaryTitle):
                    ShowSummary();
                    break;
            }
            // Runs after every property change, whether or not the switch names it.
            ShowProgress();
            UpdateCommandButtons();
        }

        /// <summary>Playing runs the service's workout; every other state stops it, and Loading counts down first.</summary>
        private void OnStateChanged()
        {
            if (viewModel.State == WorkoutState.Playing)
            {
                viewModel.SquatService.StartWorkout();
            }
            else
            {
                viewModel.SquatService.StopWorkout();
            }
            if (viewModel.State == WorkoutState.Loading)
            {
                // The old model's handler is not removed, so OnLoadingPropertyChanged ignores any
                // event whose sender is not the current model.
                loading?.Dispose();
                loading = new LoadingViewModel();
                loading.PropertyChanged += OnLoadingPropertyChanged;
                // Shows the first countdown value at once instead of waiting for the model's first
                // change; the null event args are never read.
                OnLoadingPropertyChanged(loading, null);
            }
            pauseResume.Text = viewModel.State == WorkoutState.Paused ? "Resume" : viewModel.PauseResumeLabel;
        }

        private void OnLoadingPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender != loading)
            {
                return;
            }
            countdown.Text = loading.Text;
            countdown.PixelSize = loading.PixelSize;
            // Empty text marks the end of the countdown; the state check leaves the state alone if
            // it has already moved away from Loading.
            if (string.IsNullOrEmpty(loading.Text) && viewModel.State == WorkoutState.Loading)
            {
                viewModel.State = WorkoutState.Playing;
            }
        }

        private void ShowProgress()
        {
            // The m\:ss format drops hours: 95 seconds shows as 1:35, and 65 minutes as 5:00.
            timeLeft.Text = $"Time left {viewModel.TimeLeft:m\\:ss}";
            repetitions.Text = $"Repetitions {viewModel.Repetitions}";
            hold.Text = $"Hold {viewModel.Hold} ms";
            score.Text = $"Score {viewModel.Score}";
        }

        private void ShowSummary()
        {
            // The texts are refreshed even while the panel is hidden, so it is current when it
            // shows.
            summaryTitle.Text = viewModel.SummaryTitle;
            summaryStatistics.Text = $"Count {viewModel.TotalCount}, average score {viewModel.AverageScore}, time {viewModel.TotalTime:m\\:ss}";
            if (viewModel.IsSummaryVisible)
            {
                summary.Show();
            }
            else
            {
                summary.Hide();
            }
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Runs once and only for explicit disposal; the handlers are removed first so later
            // preview or property events no longer call into this view, and the preview is stopped
            // before the camera is disposed.
            if (!Disposed && type == DisposeTypes.Explicit)
            {
                viewModel.PropertyChanged -= OnViewModelPropertyChanged;
                camera.Preview -= OnCameraPreview;
                camera.StopPreview();
                camera.Dispose();
                loading?.Dispose();
                viewModel.SquatService.StopWorkout();
            }
            base.Dispose(type);
        }
    }
}
