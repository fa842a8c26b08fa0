internal static partial class Interop
{
    internal static partial class Libraries
    {
        /// <summary>
        /// Shared-object names that the DllImport attributes of the Interop classes load, each with
        /// its library's soname version suffix.
        /// </summary>
        internal const string Libc = "libc.so.6";
        internal const string GLib = "libglib-2.0.so.0";
        internal const string PrivilegeInfo = "libcapi-security-privilege-manager.so.0";
        internal const string SecurityManager = "libsecurity-manager-client.so.3";
    }
}
