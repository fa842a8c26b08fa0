// Stand-in for the device: the platform log, written to standard error as "D/TAG: message".
namespace Tizen
{
    public static class Log
    {
        /// <summary>
        /// The file, func and line arguments are ignored here, while the platform log records them
        /// with each message.
        /// </summary>
        public static void Debug(string tag, string message, string file = "", string func = "", int line = 0) => Write('D', tag, message);
        public static void Info(string tag, string message, string file = "", string func = "", int line = 0) => Write('I', tag, message);
        public static void Warn(string tag, string message, string file = "", string func = "", int line = 0) => Write('W', tag, message);
        public static void Error(string tag, string message, string file = "", string func = "", int line = 0) => Write('E', tag, message);

        private static void Write(char level, string tag, string message)
        {
            System.Console.Error.WriteLine(level + "/" + tag + ": " + message);
        }
    }
}
