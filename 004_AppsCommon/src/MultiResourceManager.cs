/*
 * Looks up strings in the resources given at construction and, when a name yields null there, asks
 * the shared TextResources resource manager instead.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Apps.Common
{
    public class MultiResourceManager : ResourceManager
    {
        public MultiResourceManager(string baseName, Assembly assembly) : base(baseName, assembly)
        {

        }

        public override string GetString(string name)
        {
            return base.GetString(name) ?? TextResources.Resources.ResourceManager.GetString(name);
        }

        public override string GetString(string name, CultureInfo culture)
        {
            // The fallback lookup is passed the same culture, so both sources resolve the name for
            // that culture.
            return base.GetString(name, culture) ?? TextResources.Resources.ResourceManager.GetString(name, culture);
        }
    }
}
