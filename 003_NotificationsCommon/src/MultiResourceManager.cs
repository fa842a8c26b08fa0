/*
 * Looks up a string in this manager's own resources and, when the name is not there, falls back to
 * the shared TextResources.Resources manager, for either the current or a given culture.
 */
namespace Notifications.Common
{
    public class MultiResourceManager : System.Resources.ResourceManager
    {
        public MultiResourceManager(string baseName, System.Reflection.Assembly assembly) : base(baseName, assembly)
        {

        }

        public override string GetString(string name)
        {
            // Only a null result, meaning the name was not found, triggers the fallback; an empty
            // string found in the primary resources is returned as is.
            return base.GetString(name) ?? TextResources.Resources.ResourceManager.GetString(name);
        }
        public override string GetString(string name, System.Globalization.CultureInfo culture)
        {
            return base.GetString(name, culture) ?? TextResources.Resources.ResourceManager.GetString(name, culture);
        }
    }
}
