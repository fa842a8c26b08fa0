/*
 * Turns a native Tizen error code into a .NET exception whose message comes from
 * ErrorFacts.GetErrorMessage. Five known codes map to matching exception types; for example,
 * PermissionDenied becomes UnauthorizedAccessException. Any other code yields a plain Exception.
 * The exception is returned, not thrown.
 */
using System;
using Tizen.Internals.Errors;

namespace Fitness.Utils
{
    public static class ExceptionFactory
    {
        public static Exception GetException(int errorCode)
        {
            var message = ErrorFacts.GetErrorMessage(errorCode);

            switch ((ErrorCode)errorCode)
            {
                case ErrorCode.InvalidParameter:
                    return new ArgumentException(message);
                case ErrorCode.OutOfMemory:
                    return new OutOfMemoryException(message);
                case ErrorCode.NotSupported:
                    return new NotSupportedException(message);
                case ErrorCode.InvalidOperation:
                    return new InvalidOperationException(message);
                case ErrorCode.PermissionDenied:
                    return new UnauthorizedAccessException(message);
                default:
                    return new Exception(message);
            }
        }
    }
}
