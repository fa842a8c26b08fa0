/*
 * Builds a 48 by 48 transparent button with a 32 by 32 icon centred inside it. A click runs the
 * bindable Command with a null parameter, so a binding decides what a tap does.
 */
using System.Windows.Input;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;

namespace TaskBar.Views
{
    /// <summary>
    /// The app's icon as a button; a tap runs the bound command.
    /// </summary>
    internal class AppIconView : Button
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(AppIconView), null);

        public AppIconView() : base()
        {
            Size2D = new Size2D(48, 48).SpToPx();
            BackgroundColor = Color.Transparent;
            Icon.Size2D = new Size2D(32, 32).SpToPx();
            // Centre origin and pivot, used together with PositionUsesPivotPoint, keep the smaller
            // icon centred. That leaves 48 - 32 = 16 units of margin, 8 on each side.
            Icon.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            Icon.PivotPoint = Tizen.NUI.PivotPoint.Center;
            Icon.PositionUsesPivotPoint = true;
            // Command is read at click time, so a binding set after construction still applies.
            // With no command bound, a tap does nothing.
            Clicked += (sender, e) => Command?.Execute(null);
        }

        public ICommand Command
        {
            get => GetValue(CommandProperty) as ICommand;
            set => SetValue(CommandProperty, value);
        }
    }
}
