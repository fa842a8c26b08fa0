/*
 * Base for the app's pages: an app bar with the given title over a full-size vertical column, with
 * helpers that add labels, horizontal rows and command buttons to a parent view. Every command
 * button is remembered together with the function that fetches its command. Clicks and
 * UpdateCommandButtons therefore always use whatever command is current at that moment.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace Fitness.Views
{
    /// <summary>
    /// A screen: a title bar over a column of views. Its command buttons run the view model's
    /// commands; a button whose command is null is disabled.
    /// </summary>
    internal abstract class Screen : ContentPage
    {
        /// <summary>
        /// Entries are only ever added, in creation order.
        /// </summary>
        private readonly List<(Button button, Func<ICommand> command)> commandButtons = new List<(Button, Func<ICommand>)>();

        protected Screen(string title)
        {
            AppBar = new AppBar { Title = title, AutoNavigationContent = false };
            Content = Column = new View
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = LayoutParamPolicies.MatchParent,
                Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical, CellPadding = new Size2D(0, 8) },
            };
        }

        protected View Column { get; }

        protected static TextLabel Label(View parent, string text = null)
        {
            var label = new TextLabel(text) { WidthSpecification = LayoutParamPolicies.MatchParent };
            parent.Add(label);
            return label;
        }

        protected static View Row(View parent)
        {
            var row = new View { Layout = new LinearLayout { CellPadding = new Size2D(8, 0) } };
            parent.Add(row);
            return row;
        }

        protected Button CommandButton(View parent, string name, string text, Func<ICommand> command)
        {
            var button = new Button { Name = name, Text = text, Size2D = new Size2D(200, 48) };
            // A command that is null at click time makes the click do nothing.
            button.Clicked += (sender, e) => command()?.Execute(null);
            parent.Add(button);
            commandButtons.Add((button, command));
            // The function is already called here, inside the subclass constructor, so any field
            // it reads must be set before the button is created.
            button.IsEnabled = command() != null;
            return button;
        }

        /// <summary>Enables each command button whose command is there now.</summary>
        protected void UpdateCommandButtons()
        {
            foreach (var (button, command) in commandButtons)
            {
                button.IsEnabled = command() != null;
            }
        }
    }
}
