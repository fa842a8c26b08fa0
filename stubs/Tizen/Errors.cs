// Stand-in for the device: the platform's native error codes and their messages.
using System.Collections.Generic;

namespace Tizen.Internals.Errors
{
    public enum ErrorCode
    {
        None = 0,
        OutOfMemory = -12,
        PermissionDenied = -13,
        InvalidParameter = -22,
        InvalidOperation = -38,
        NotSupported = -1073741822,
    }

    public static class ErrorFacts
    {
        /// <summary>
        /// Only these six codes have messages, unlike the platform's full table.
        /// </summary>
        private static readonly Dictionary<int, string> Messages = new Dictionary<int, string>
        {
            [(int)ErrorCode.None] = "Successful",
            [(int)ErrorCode.OutOfMemory] = "Out of memory",
            [(int)ErrorCode.PermissionDenied] = "Permission denied",
            [(int)ErrorCode.InvalidParameter] = "Invalid parameter",
            [(int)ErrorCode.InvalidOperation] = "Function not implemented",
            [(int)ErrorCode.NotSupported] = "Not supported",
        };

        public static string GetErrorMessage(int errorCode) =>
            Messages.TryGetValue(errorCode, out string message) ? message : "Unknown error " + errorCode;
    }
}
