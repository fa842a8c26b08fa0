namespace Fitness.Models
{
    /// <summary>
    /// Which flow opened the summary. None comes first, so the first summary of a session is a
    /// change of type and gets its title.
    /// </summary>
    public enum SummaryType
    {
        None,
        EndWorkout,
        ChangeWorkout,
        TryAgain,
        TimeIsUp,
    }
}
