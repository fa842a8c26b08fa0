// Stand-in for the device: the display toolkit's components (buttons, sliders, dialogs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI.Components
{
    public class ClickedEventArgs : EventArgs
    {
    }

    public class Control : View
    {
    }

    public class Button : Control, IHostUserInput
    {
        public Button()
        {
        }

        public Button(ButtonStyle style)
        {
            style?.ApplyTo(this);
        }

        private ImageView icon;

        public ImageView Icon
        {
            get
            {
                if (icon == null)
                {
                    icon = new ImageView();
                    Add(icon);
                }
                return icon;
            }
        }

        public string IconURL { get => icon?.ResourceUrl; set => Icon.ResourceUrl = value; }
        public Color TextColor { get => textLabel?.TextColor; set => TextLabel.TextColor = value; }

        private TextLabel textLabel;

        public TextLabel TextLabel
        {
            get
            {
                if (textLabel == null)
                {
                    textLabel = new TextLabel { WidthSpecification = LayoutParamPolicies.MatchParent, HeightSpecification = LayoutParamPolicies.MatchParent };
                    Add(textLabel);
                }
                return textLabel;
            }
        }

        public string Text { get => textLabel?.Text; set => TextLabel.Text = value; }
        public bool IsSelectable { get; set; }
        public bool IsSelected { get; set; }

        public event EventHandler<ClickedEventArgs> Clicked;
        public event EventHandler<SelectedChangedEventArgs> SelectedChanged;

        internal override string HostText => Text;

        void IHostUserInput.Click() => OnHostClicked();

        internal virtual void OnHostClicked()
        {
            if (IsSelectable)
            {
                ((IHostUserInput)this).Select(!IsSelected);
            }
            Clicked?.Invoke(this, new ClickedEventArgs());
        }

        /// <summary>A user flips a selectable button (a switch) to a state.</summary>
        void IHostUserInput.Select(bool selected)
        {
            if (!IsSelectable || !IsEnabled || IsSelected == selected)
            {
                return;
            }
            IsSelected = selected;
            SelectedChanged?.Invoke(this, new SelectedChangedEventArgs { IsSelected = selected });
        }

        internal override void DumpExtra(StringBuilder line)
        {
            if (BorderlineColor != null) line.Append(" border=").Append(BorderlineColor);
            if (IsSelectable) line.Append(" selected=").Append(IsSelected);
        }
    }

    public class SelectedChangedEventArgs : EventArgs
    {
        public bool IsSelected { get; internal set; }
    }

    public class Switch : Button
    {
        public Switch()
        {
            IsSelectable = true;
        }

        /// <summary>
        /// A fixed 60 by 40 natural size in this stub; the toolkit sizes a Switch from its theme
        /// style's track and thumb.
        /// </summary>
        internal override Size NaturalSize(float availableWidth) => new Size(60, 40);
    }

    public class SliderValueChangedEventArgs : EventArgs
    {
        public float CurrentValue { get; internal set; }
    }

    public class SliderSlidingStartedEventArgs : EventArgs
    {
        public float CurrentValue { get; internal set; }
    }

    public class SliderSlidingFinishedEventArgs : EventArgs
    {
        public float CurrentValue { get; internal set; }
    }

    public class Slider : Control, IHostUserInput
    {
        public enum DirectionType { Horizontal, Vertical }

        public DirectionType Direction { get; set; }
        public float MinValue { get; set; }
        public float MaxValue { get; set; } = 100;
        private float currentValue;

        /// <summary>Every set, by code or by the user, raises ValueChanged.</summary>
        public float CurrentValue
        {
            get => currentValue;
            set
            {
                currentValue = value;
                ValueChanged?.Invoke(this, new SliderValueChangedEventArgs { CurrentValue = value });
            }
        }

        public Size ThumbSize { get; set; }
        public string ThumbImageUrl { get; set; }

        public event EventHandler<SliderValueChangedEventArgs> ValueChanged;
        public event EventHandler<SliderSlidingStartedEventArgs> SlidingStarted;
        public event EventHandler<SliderSlidingFinishedEventArgs> SlidingFinished;

        /// <summary>A user drags the thumb to a value: started, changed, finished.</summary>
        void IHostUserInput.Slide(float value)
        {
            if (!IsEnabled)
            {
                return;
            }
            SlidingStarted?.Invoke(this, new SliderSlidingStartedEventArgs { CurrentValue = CurrentValue });
            CurrentValue = Math.Clamp(value, MinValue, MaxValue);
            SlidingFinished?.Invoke(this, new SliderSlidingFinishedEventArgs { CurrentValue = CurrentValue });
        }

        internal override void DumpExtra(StringBuilder line)
        {
            line.Append(" value=").Append(CurrentValue.ToString(CultureInfo.InvariantCulture));
            if (ThumbSize != null) line.Append(FormattableString.Invariant($" thumb={ThumbSize.Width}x{ThumbSize.Height}"));
            if (ThumbImageUrl != null) line.Append(" url=").Append(ThumbImageUrl);
        }
    }

    public class AlertDialog : Control
    {
        public AlertDialog()
        {
            Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical };
            TitleContent = new TextLabel { WidthSpecification = LayoutParamPolicies.MatchParent };
            Content = new TextLabel { WidthSpecification = LayoutParamPolicies.MatchParent, MultiLine = true };
            ActionContent = new View { Layout = new LinearLayout { LinearAlignment = LinearLayout.Alignment.Center }, WidthSpecification = LayoutParamPolicies.MatchParent };
            Add(TitleContent);
            Add(Content);
            Add(ActionContent);
        }

        public string Title { get => (TitleContent as TextLabel)?.Text; set => ((TextLabel)TitleContent).Text = value; }
        public string Message { get => (Content as TextLabel)?.Text; set => ((TextLabel)Content).Text = value; }
        public View TitleContent { get; }
        public View Content { get; }
        public View ActionContent { get; }

        private IEnumerable<View> actions;

        public IEnumerable<View> Actions
        {
            get => actions;
            set
            {
                actions = value;
                foreach (View old in new List<View>(ActionContent.Children)) ActionContent.Remove(old);
                foreach (View action in value) ActionContent.Add(action);
            }
        }

        internal override string HostText => Title;
    }
}
