/*
 * Holds one privacy id and the display label looked up for it when the item is constructed.
 */
using SettingPrivacy.API;

namespace SettingPrivacy
{
    class PrivacyItemContent
    {
        internal PrivacyItemContent(string privacy)
        {
            Privacy = privacy;
            Label = PrivilegeChecker.GetPrivacyDisplay(privacy);
        }

        internal string Privacy { get; set; }
        internal string Label { get; set; }
    }
}
