/*
 * Carries a workout's remaining time. Only code in this assembly can set it.
 */
using System;

namespace Fitness.Services
{
    public class TimeLeftChangedEventArgs : EventArgs
    {
        public TimeSpan TimeLeft { get; internal set; }
    }
}
