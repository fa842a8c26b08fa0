/*
 * Shows each workout of the view model as a selectable button, followed by the preview, start and
 * exit command buttons. A click selects that workout in the view model and repaints at once. Any
 * view-model change also repaints, and the repaint marks only the button whose workout equals the
 * current selection.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Fitness.ViewModels;
using Tizen.NUI.Components;

namespace Fitness.Views
{
    /// <summary>
    /// The main screen: the workouts, one of them selected, and what to do with it.
    /// </summary>
    internal class MainView : Screen
    {
        private readonly MainViewModel viewModel = new MainViewModel();
        private readonly Dictionary<WorkoutViewModel, Button> workoutButtons = new Dictionary<WorkoutViewModel, Button>();

        public MainView() : base("Fitness")
        {
            foreach (WorkoutViewModel workout in viewModel.Workouts)
            {
                var button = new Button { Text = workout.Title, IsSelectable = true, Size2D = new Tizen.NUI.Size2D(400, 48) };
                button.Clicked += (sender, e) =>
                {
                    // ShowSelection runs right after, so the buttons reflect the selection even if
                    // the view model raises no change.
                    viewModel.SelectedWorkout = workout;
                    ShowSelection();
                };
                Column.Add(button);
                workoutButtons[workout] = button;
            }
            CommandButton(Column, "WatchPreview", "Watch preview", () => viewModel.WatchPreview);
            CommandButton(Column, "StartWorkout", "Start workout", () => viewModel.StartWorkout);
            CommandButton(Column, "Exit", "Exit", () => viewModel.Exit);

            viewModel.PropertyChanged += OnViewModelPropertyChanged;
            ShowSelection();
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e) => ShowSelection();

        private void ShowSelection()
        {
            foreach (var entry in workoutButtons)
            {
                // Dictionary keys cannot be null, so with no selection every button ends up
                // unselected.
                entry.Value.IsSelected = entry.Key == viewModel.SelectedWorkout;
            }
        }
    }
}
