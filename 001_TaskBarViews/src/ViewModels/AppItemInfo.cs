using System.Collections.Generic;
using System.Windows.Input;

namespace TaskBar.ViewModels
{
    /// <summary>
    /// One app button of the bar, as BaseView binds it.
    /// </summary>
    internal class AppItemInfo
    {
        public string IconUrl { get; set; }
        public ICommand AppSelectCommand { get; set; }
        public bool IsRunning { get; set; }
        /// <summary>The names of the more-options menu; empty when the app has no menu.</summary>
        public List<string> MoreMenuItems { get; set; }
        /// <summary>Takes the chosen menu item's name.</summary>
        public ICommand MenuItemSelectCommand { get; set; }
        public bool IsQuickAccessApp { get; set; }
    }
}
