/*
 * Small assertion and logging helpers for the on-device tests. Each assertion throws a plain
 * Exception whose message describes the mismatch, and Log writes debug output under the test log
 * tag.
 */
using System;

namespace SettingPrivacy.tests
{
    internal static class Utils
    {
        private const string LogTag = "SettingPrivacy.Test";

        internal static void Log(string message)
        {
            Tizen.Log.Debug(LogTag, message);
        }

        internal static void Assert(string message)
        {
            // Fails unconditionally with the given message.
            throw new Exception(message);
        }

        internal static void AssertEqual(object expected, object actual)
        {
            // The comparison calls expected.Equals, so IntPtr and string values compare by value,
            // and a null expected throws NullReferenceException instead of a failure message.
            if (!expected.Equals(actual))
            {
                throw new Exception("Expected: " + expected + ", Actual Value: " + actual);
            }
        }

        internal static void AssertNotEqual(object expected, object actual)
        {
            // This is the inverse of AssertEqual, with the same rule that expected must not be
            // null.
            if (expected.Equals(actual))
            {
                throw new Exception("Expected not " + expected + ", Actual Value: " + actual);
            }
        }

        internal static void AssertNotNull(object something)
        {
            // ReferenceEquals is used so that no overloaded equality operator affects the null
            // check.
            if (ReferenceEquals(something, null))
            {
                throw new Exception(something + " shouldn't be NULL");
            }
        }

        internal static void AssertIsTrue(bool something)
        {
            if (!something)
            {
                throw new Exception("Expected true but was false");
            }
        }

        internal static void AssertIsFalse(bool something)
        {
            if (something)
            {
                throw new Exception("Expected false but was true");
            }
        }
    }
}
