/*
 * Preview screen model: Skip opens the exercising view for the current workout and Back pops the
 * navigation stack. Workout stepping is inherited.
 */
using System.Windows.Input;
using Fitness.Services;
using Tizen.NUI.Binding;

namespace Fitness.ViewModels
{
    public class ExercisePreviewViewModel : ChangeWorkoutViewModel
    {
        public ExercisePreviewViewModel()
        {
            Skip = new Command(() =>
            {
                NavigationService.Instance.NavigateToExercisingView(CurrentWorkout);
            });

            Back = new Command(NavigationService.Instance.Pop);
        }

        public ICommand Back { get; private set; }

        public ICommand Skip { get; private set; }
    }
}
