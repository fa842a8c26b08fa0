/*
 * Shows one workout's title, description and looping video, with Previous, Next, Back and Skip
 * buttons bound to the view model's commands. Any property change raised by the view model reloads
 * the title, text and video from CurrentWorkout and refreshes the buttons. The constructor
 * attaches this handler before it sets the starting workout.
 */
using System.ComponentModel;
using System.Linq;
using Fitness.ViewModels;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Fitness.Views
{
    /// <summary>
    /// A workout's preview: its description and video, stepping through the workouts.
    /// </summary>
    internal class ExercisePreviewView : Screen
    {
        private readonly ExercisePreviewViewModel viewModel = new ExercisePreviewViewModel();
        private readonly TextLabel description;
        private readonly VideoView video;

        public ExercisePreviewView(string workoutId) : base(string.Empty)
        {
            description = Label(Column);
            video = new VideoView { Looping = true, Size2D = new Size2D(640, 360) };
            Column.Add(video);
            View buttons = Row(Column);
            CommandButton(buttons, "PreviewPrevious", "Previous", () => viewModel.PreviousWorkout);
            CommandButton(buttons, "PreviewNext", "Next", () => viewModel.NextWorkout);
            CommandButton(buttons, "PreviewBack", "Back", () => viewModel.Back);
            // Skip also stops the video in this view, in addition to running its command.
            CommandButton(buttons, "Skip", "Skip", () => viewModel.Skip).Clicked += (sender, e) => video.Stop();

            viewModel.PropertyChanged += OnViewModelPropertyChanged;
            // The handler is attached before this assignment, so a change raised by it reaches the
            // view. First throws when no workout has the given id.
            viewModel.CurrentWorkout = viewModel.Workouts.First(workout => workout.Id == workoutId);
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every change reloads from CurrentWorkout, whichever property it names.
            WorkoutViewModel workout = viewModel.CurrentWorkout;
            AppBar.Title = workout.Title;
            description.Text = workout.Description;
            video.ResourceUrl = workout.VideoUrl;
            video.Play();
            UpdateCommandButtons();
        }

        protected override void Dispose(DisposeTypes type)
        {
            // Explicit disposal unhooks from the view model and stops playback. The Disposed check
            // stops a second pass.
            if (!Disposed && type == DisposeTypes.Explicit)
            {
                viewModel.PropertyChanged -= OnViewModelPropertyChanged;
                video.Stop();
            }
            base.Dispose(type);
        }
    }
}
