/*
 * Wraps the NUI Menu with constructors that log how the menu was built, and adds a method that
 * limits how its scrim handles touch.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace TaskBar.Views
{
    internal class CustomMenu : Menu
    {
        public CustomMenu()
        : base()
        {
            Tizen.Log.Info("TaskBar", "Custom Menu");
        }
        public CustomMenu(string style)
        : base(style)
        {
            Tizen.Log.Info("TaskBar", "Custom Menu with Style defined in XAML");
        }
        public CustomMenu(MenuStyle menuStyle)
        : base(menuStyle)
        {
            Tizen.Log.Info("TaskBar", "Custom Menu with MenuStyle");
        }

        public void SetScrimAttributes()
        {
            // Limits the scrim to touches that start on the scrim itself.
            Scrim.AllowOnlyOwnTouch = true;
        }
    }
}
