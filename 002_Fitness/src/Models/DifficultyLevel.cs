/*
 * The three grades a workout is given, easiest first.
 */
namespace Fitness.Models
{
    public enum DifficultyLevel
    {
        Easy,
        Medium,
        Hard,
    }
}
