/*
 * Base model for screens that step through the workout list. Workouts is loaded from the
 * repository in the constructor. Each change of CurrentWorkout rebuilds the PreviousWorkout and
 * NextWorkout commands, which are null at the list ends and otherwise move one position.
 * Subclasses override GetGoPrevious and GetGoNext to change what a step does.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Fitness.Services;
using Tizen.NUI.Binding;

namespace Fitness.ViewModels
{
    public abstract class ChangeWorkoutViewModel : BaseViewModel
    {
        private WorkoutViewModel currentWorkout;
        private ICommand previousWorkout;
        private ICommand nextWorkout;

        /// <summary>
        /// Workouts is filled here, before a subclass constructor sets CurrentWorkout, because the
        /// navigation builders read it.
        /// </summary>
        public ChangeWorkoutViewModel()
        {
            Workouts = WorkoutRepository.Instance.GetAll();
        }

        public WorkoutViewModel CurrentWorkout
        {
            get
            {
                return currentWorkout;
            }
            set
            {
                if (value != currentWorkout)
                {
                    currentWorkout = value;
                    RaisePropertyChanged(nameof(CurrentWorkout));
                    UpdateWorkoutNavigation();
                }
            }
        }

        public ICommand PreviousWorkout
        {
            get
            {
                return previousWorkout;
            }

            protected set
            {
                if (value != previousWorkout)
                {
                    previousWorkout = value;
                    RaisePropertyChanged(nameof(PreviousWorkout));
                }
            }
        }

        public ICommand NextWorkout
        {
            get
            {
                return nextWorkout;
            }

            protected set
            {
                if (value != nextWorkout)
                {
                    nextWorkout = value;
                    RaisePropertyChanged(nameof(NextWorkout));
                }
            }
        }

        public IList<WorkoutViewModel> Workouts { get; private set; }

        /// <summary>
        /// With three workouts and the current one at index 2, 2+1 &gt;= 3, so this returns null. A
        /// CurrentWorkout missing from the list has index -1, so "next" targets index 0.
        /// </summary>
        protected virtual ICommand GetGoNext()
        {
            if (Workouts.IndexOf(CurrentWorkout) + 1 >= Workouts.Count)
            {
                return null;
            }

            return new Command(() =>
            {
                MoveBy(1);
            });
        }

        protected virtual ICommand GetGoPrevious()
        {
            if (Workouts.IndexOf(CurrentWorkout) - 1 < 0)
            {
                return null;
            }

            return new Command(() =>
            {
                MoveBy(-1);
            });
        }

        /// <summary>
        /// The index is read when the command runs, so it follows whichever workout is current
        /// then. Out-of-range targets are ignored.
        /// </summary>
        private void MoveBy(int offset)
        {
            int index = Workouts.IndexOf(CurrentWorkout) + offset;
            if (index >= 0 && index < Workouts.Count)
            {
                CurrentWorkout = Workouts[index];
            }
        }

        /// <summary>
        /// Both commands are recomputed together so they always match the current position.
        /// </summary>
        private void UpdateWorkoutNavigation()
        {
            PreviousWorkout = GetGoPrevious();
            NextWorkout = GetGoNext();
        }
    }
}
