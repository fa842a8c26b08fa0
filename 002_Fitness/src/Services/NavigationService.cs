/*
 * Pushes the preview and exercising screens onto the window's default navigator and pops them off.
 * Each page it pops is disposed at once.
 */
using Fitness.ViewModels;
using Fitness.Views;
using Tizen.NUI;
using Tizen.NUI.Components;

namespace Fitness.Services
{
    /// <summary>
    /// Moves between the screens on the window's navigator; a screen taken off is disposed.
    /// </summary>
    public class NavigationService
    {
        public static NavigationService Instance { get; } = new NavigationService();

        private static Navigator Navigator => Window.Instance.GetDefaultNavigator();

        public void NavigateToExercisePreviewView(string workoutId)
        {
            Navigator.Push(new ExercisePreviewView(workoutId));
        }

        public void NavigateToExercisingView(WorkoutViewModel workout)
        {
            Navigator.Push(new ExercisingView(workout));
        }

        public void Pop()
        {
            // The popped page is disposed immediately, so it cannot be pushed again.
            Navigator.Pop().Dispose();
        }

        public void PopToRoot()
        {
            // Pops until only the first page remains; with a single page, nothing happens.
            while (Navigator.PageCount > 1)
            {
                Pop();
            }
        }
    }
}
