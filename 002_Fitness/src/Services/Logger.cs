/*
 * Sends debug, warning and error messages to the Tizen log, all under one tag so they can be
 * filtered together.
 */
namespace Fitness.Services
{
    /// <summary>
    /// The program's log, under one tag.
    /// </summary>
    public static class Logger
    {
        private const string LogTag = "Fitness";

        public static void Debug(string message) => Tizen.Log.Debug(LogTag, message);

        public static void Warn(string message) => Tizen.Log.Warn(LogTag, message);

        public static void Error(string message) => Tizen.Log.Error(LogTag, message);
    }
}
