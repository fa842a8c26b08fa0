/*
 * Builds one settings row as a NUI custom view: a colour visual as background, one or two text
 * visuals, and, when CreateSwitch is called after construction, a Switch pinned to the right edge.
 * Every visual and the switch take their depth or sibling order from the shared BaseIndex counter,
 * which is raised before each use, so items created later sit above earlier ones. When the switch
 * toggles, OnSelectedChanged wraps the new state with the row's id and displayName and passes it
 * to the handlers added through SetSwitchEventHandler. ID and DisplayName should therefore be set
 * before the user can toggle the switch.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace SettingKeyboard
{
    public class SettingView : CustomView
    {
        private enum LabelPosition
        {
            PositionTop = 0,
            PositionMiddle,
            PositionBottom
        }
        private string id;
        private string displayName;

        public string ID { set => id = value; }
        public string DisplayName { set => displayName = value; }

        Switch utilitySwitch;

        private static string ImageURL;

        private event EventHandler<SwitchEventArgs> eventHandler;

        /// <summary>
        /// Runs once before the type is first used. It resolves the image folder under the
        /// application's resource directory and registers CreateInstance, so CustomViewRegistry can
        /// build this view.
        /// </summary>
        static SettingView()
        {
            ImageURL = Tizen.Applications.Application.Current.DirectoryInfo.Resource + "image/";
            CustomViewRegistry.Instance.Register(CreateInstance, typeof(SettingView));
        }

        static private CustomView CreateInstance()
        {
            // With description null, the constructor takes the single-label branch, so the view
            // gets a background and one middle label.
            return new SettingView(null, null, null);
        }

        /// <summary>
        /// Pre-incremented by each creator, so the first visual registers at index 1. For a row
        /// with a description and a switch, the background gets 1, the title 2, the description 3
        /// and the switch sibling order 4.
        /// </summary>
        private int BaseIndex = 0;
        private void CreateBackground(Tizen.NUI.Vector4 color)
        {
            PropertyMap map = new PropertyMap();
            map.Add(Tizen.NUI.Visual.Property.Type, new PropertyValue((int)Visual.Type.Color))
                .Add(ColorVisualProperty.MixColor, new PropertyValue(color));
            var visual = VisualFactory.Instance.CreateVisual(map);
            ++BaseIndex;
            RegisterVisual(BaseIndex, visual);
            visual.DepthIndex = this.BaseIndex;
        }
        /// <summary>
        /// Bottom labels are grey, 7 pt and multi-line; top and middle labels are black and 11 pt.
        /// The offset and size policies of (1,1) make the offset and size absolute pixels rather
        /// than fractions of the control. The left inset is width/30 in every case; with a width of
        /// 720 it is 24 px. The top inset is 10 for top, 20 for middle and height/2 for bottom, so
        /// a height of 120 puts the description at 60.
        /// </summary>
        private void CreateLabel(Size size, string text, LabelPosition position)
        {
            PropertyMap map = new PropertyMap();
            map.Add(Tizen.NUI.Visual.Property.Type, new PropertyValue((int)Visual.Type.Text))
                .Add(TextVisualProperty.Text, new PropertyValue(text));
            if (position == LabelPosition.PositionBottom)
            {
                map.Add(TextVisualProperty.TextColor, new PropertyValue(new Tizen.NUI.Color(0.35f, 0.35f, 0.35f, 1.00f)))
                   .Add(TextVisualProperty.PointSize, new PropertyValue(7))
                   .Add(Tizen.NUI.TextVisualProperty.MultiLine, new PropertyValue(true));
            }
            else
            {
                map.Add(TextVisualProperty.TextColor, new PropertyValue(Tizen.NUI.Color.Black))
                   .Add(TextVisualProperty.PointSize, new PropertyValue(11));
            }
            var visual = VisualFactory.Instance.CreateVisual(map);
            ++BaseIndex;
            RegisterVisual(BaseIndex, visual);
            visual.DepthIndex = this.BaseIndex;

            PropertyMap transformMap = new PropertyMap();
            switch (position)
            {
                case LabelPosition.PositionTop:
                    {
                        transformMap.Add((int)Tizen.NUI.VisualTransformPropertyType.Offset, new PropertyValue(new Vector2(size.Width / 30.0f, 10.0f)))
                            .Add((int)Tizen.NUI.VisualTransformPropertyType.OffsetPolicy, new PropertyValue(new Vector2(1.0f, 1.0f)))
                            .Add((int)Tizen.NUI.VisualTransformPropertyType.SizePolicy, new PropertyValue(new Vector2(1.0f, 1.0f)))
                            .Add((int)Tizen.NUI.VisualTransformPropertyType.Size, new PropertyValue(new Vector2(500.0f, 100.0f)));
                        break;
                    }
                case LabelPosition.PositionBottom:
                    {
                        transformMap.Add((int)Tizen.NUI.VisualTransformPropertyType.Offset, new PropertyValue(new Vector2(size.Width / 30.0f, size.Height / 2.0f)))
                            .Add((int)Tizen.NUI.VisualTransformPropertyType.OffsetPolicy, new PropertyValue(new Vector2(1.0f, 1.0f)))
                            .Add((int)Tizen.NUI.VisualTransformPropertyType.SizePolicy, new PropertyValue(new Vector2(1.0f, 1.0f)))
                            .Add((int)Tizen.NUI.VisualTransformPropertyType.Size, new PropertyValue(new Vector2(500.0f, 80.0f)));
                        break;
                    }
                default:
                    {
                        transformMap.Add((int)Tizen.NUI.VisualTransformPropertyType.Offset, new PropertyValue(new Vector2(size.Width / 30.0f, 20.0f)))
                            .Add((int)Tizen.NUI.VisualTransformPropertyType.OffsetPolicy, new PropertyValue(new Vector2(1.0f, 1.0f)))
                            .Add((int)Tizen.NUI.VisualTransformPropertyType.SizePolicy, new PropertyValue(new Vector2(1.0f, 1.0f)))
                            .Add((int)Tizen.NUI.VisualTransformPropertyType.Size, new PropertyValue(new Vector2(500.0f, 100.0f)));
                        break;
                    }
            }
            visual.SetTransformAndSize(transformMap, new Vector2(size.Width, size.Height));
        }

        /// <summary>
        /// The background is created first so its depth index stays below the labels.
        /// </summary>
        public SettingView(Size size, string menu, string description) : base(nameof(SettingView), CustomViewBehaviour.ViewBehaviourDefault)
        {
            this.Size = size;

            CreateBackground(new Tizen.NUI.Vector4(1.00f, 1.00f, 1.00f, 1.00f));
            if (description == null)
            {
                CreateLabel(size, menu, LabelPosition.PositionMiddle);
            }
            else
            {
                CreateLabel(size, menu, LabelPosition.PositionTop);
                CreateLabel(size, description, LabelPosition.PositionBottom);
            }
        }

        public void CreateSwitch(bool selected)
        {
            // The right padding of width/30 mirrors the labels' left inset; for example, 720/30
            // gives 24. Convert.ToUInt16 rounds the float and throws OverflowException outside
            // 0–65535. The pivot point and parent origin together centre the switch vertically
            // against the right edge.
            utilitySwitch = new Switch
            {
                Padding = new Extents(0, Convert.ToUInt16(Size.Width / 30.0f), 0, 0),
                PivotPoint = Tizen.NUI.PivotPoint.CenterRight,
                ParentOrigin = Tizen.NUI.ParentOrigin.CenterRight,
                PositionUsesPivotPoint = true,
                SiblingOrder = ++BaseIndex,
                // From <Button>
                IsEnabled = true,
                IsSelected = selected,
                PropagatableControlStates = ControlState.Disabled,
            };
            utilitySwitch.SelectedChanged += OnSelectedChanged;

            Add(utilitySwitch);
        }

        /// <summary>
        /// Registers an additional colour visual under the next index rather than altering the
        /// first one. Its depth is higher than every visual registered so far.
        /// </summary>
        public void ChangeBackgroundColor(Tizen.NUI.Vector4 color)
        {
            PropertyMap map = new PropertyMap();
            map.Add(Tizen.NUI.Visual.Property.Type, new PropertyValue((int)Visual.Type.Color))
                .Add(ColorVisualProperty.MixColor, new PropertyValue(color));
            var visual = VisualFactory.Instance.CreateVisual(map);
            ++BaseIndex;
            RegisterVisual(BaseIndex, visual);
            visual.DepthIndex = this.BaseIndex;
        }

        /// <summary>
        /// Args are built only when at least one handler exists. The Switch is forwarded as sender,
        /// together with its new IsSelected value, the row's id and its displayName.
        /// </summary>
        private void OnSelectedChanged(object sender, SelectedChangedEventArgs e)
        {
            if (eventHandler != null)
            {
                var args = new SwitchEventArgs(e.IsSelected, id, displayName);
                eventHandler?.Invoke(sender, args);
            }
        }
        /// <summary>
        /// Handlers accumulate: adding the same handler twice makes it run twice per toggle.
        /// </summary>
        public void SetSwitchEventHandler(EventHandler<SwitchEventArgs> handler)
        {
            eventHandler += handler;
        }
        protected override void Dispose(DisposeTypes type)
        {
            // utilitySwitch stays null if CreateSwitch was never called, so there is nothing to
            // unsubscribe in that case.
            if (utilitySwitch != null)
            {
                utilitySwitch.SelectedChanged -= OnSelectedChanged;
            }
            base.Dispose(type);
        }
    }
    /// <summary>
    /// Immutable payload for switch toggles. Value is the new selected state, Name carries the
    /// row's id and DisplayName carries its display name.
    /// </summary>
    public class SwitchEventArgs : EventArgs
    {
        private readonly bool _value;
        private readonly string _name;
        private readonly string _displayName;

        public SwitchEventArgs(bool value, string name, string displayName)
        {
            _value = value;
            _name = name;
            _displayName = displayName;
        }

        public bool Value
        {
            get => _value;
        }

        public string Name
        {
            get => _name;
        }
        public string DisplayName
        {
            get => _displayName;
        }
    }
}
