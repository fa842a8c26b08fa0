namespace Fitness.Models
{
    /// <summary>
    /// A session starts Loading (the countdown), then Playing; Paused by the user, OnHold while a
    /// change of workout is being confirmed.
    /// </summary>
    public enum WorkoutState
    {
        Loading,
        Playing,
        Paused,
        OnHold,
    }
}
