/*
 * Start screen model: it loads all workouts and preselects the first, or null when the list is
 * empty. It exposes commands to preview that workout by Id, start it, or exit the application.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Fitness.Services;
using Tizen.Applications;
using Tizen.NUI.Binding;

namespace Fitness.ViewModels
{
    public class MainViewModel : BaseViewModel
    {
        private WorkoutViewModel selectedWorkout;

        /// <summary>
        /// The commands read SelectedWorkout when executed, so they act on whichever workout is
        /// selected at that moment.
        /// </summary>
        public MainViewModel()
        {
            WatchPreview = new Command(() =>
            {
                NavigationService.Instance.NavigateToExercisePreviewView(SelectedWorkout.Id);
            });

            StartWorkout = new Command(() =>
            {
                NavigationService.Instance.NavigateToExercisingView(SelectedWorkout);
            });

            Exit = new Command(() =>
            {
                Application.Current.Exit();
            });

            Workouts = WorkoutRepository.Instance.GetAll();
            SelectedWorkout = Workouts.FirstOrDefault();
        }

        public IEnumerable<WorkoutViewModel> Workouts { get; private set; }

        public WorkoutViewModel SelectedWorkout
        {
            get
            {
                return selectedWorkout;
            }

            set
            {
                if(selectedWorkout != value)
                {
                    selectedWorkout = value;
                    RaisePropertyChanged(nameof(SelectedWorkout));
                }
            }
        }

        public ICommand WatchPreview { get; private set; }

        public ICommand StartWorkout { get; private set; }

        public ICommand Exit { get; private set; }
    }
}
