// Stand-in for the device: custom views and the visuals they draw (colour and text), with property maps.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class PropertyValue
    {
        internal readonly object Value;

        public PropertyValue(int value) { Value = value; }
        public PropertyValue(float value) { Value = value; }
        public PropertyValue(bool value) { Value = value; }
        public PropertyValue(string value) { Value = value; }
        public PropertyValue(Vector2 value) { Value = value; }
        public PropertyValue(Vector4 value) { Value = (Color)value; }
        public PropertyValue(Color value) { Value = value; }
    }

    public class PropertyMap
    {
        internal readonly Dictionary<int, PropertyValue> Items = new Dictionary<int, PropertyValue>();

        public PropertyMap Add(int key, PropertyValue value)
        {
            Items[key] = value;
            return this;
        }

        internal object Get(int key) => Items.TryGetValue(key, out PropertyValue v) ? v.Value : null;
    }

    public class Visual
    {
        public enum Type { Color, Text }

        public class Property
        {
            public static readonly int Type = 0;
        }
    }

    public static class ColorVisualProperty
    {
        public static readonly int MixColor = 100;
    }

    public static class TextVisualProperty
    {
        public static readonly int Text = 201;
        public static readonly int PointSize = 202;
        public static readonly int MultiLine = 203;
        public static readonly int TextColor = 204;
    }

    public enum VisualTransformPropertyType { Offset, Size, OffsetPolicy, SizePolicy }

    public class VisualBase : BaseHandle
    {
        internal VisualBase(PropertyMap map) { Map = map; }

        internal PropertyMap Map { get; }
        internal PropertyMap Transform { get; private set; }
        internal Visual.Type Kind => (Visual.Type)(int)Map.Get(Visual.Property.Type);

        public int DepthIndex { get; set; }

        /// <summary>
        /// The control size is ignored and the transform map is only stored, while NUI applies the
        /// transform to the visual relative to that size.
        /// </summary>
        public void SetTransformAndSize(PropertyMap transform, Vector2 controlSize) => Transform = transform;

        public override string ToString()
        {
            if (Kind == Visual.Type.Text)
            {
                object size = Map.Get(TextVisualProperty.PointSize);
                string lines = Map.Get(TextVisualProperty.MultiLine) is true ? " multiline" : "";
                return $"text(\"{Map.Get(TextVisualProperty.Text)}\" {Map.Get(TextVisualProperty.TextColor)} {size}pt{lines})";
            }
            return $"{Kind.ToString().ToLowerInvariant()}({Map.Get(ColorVisualProperty.MixColor)})";
        }
    }

    public class VisualFactory
    {
        public static VisualFactory Instance { get; } = new VisualFactory();

        public VisualBase CreateVisual(PropertyMap propertyMap) => new VisualBase(propertyMap);
    }

    public enum CustomViewBehaviour { ViewBehaviourDefault = 0 }

    public class ViewWrapper : View
    {
    }

    public class CustomView : ViewWrapper
    {
        private readonly SortedDictionary<int, VisualBase> visuals = new SortedDictionary<int, VisualBase>();

        public CustomView(string typeName, CustomViewBehaviour behaviour)
        {
        }

        public void RegisterVisual(int index, VisualBase visual) => visuals[index] = visual;

        private IEnumerable<VisualBase> Drawn => visuals.Values.OrderBy(v => v.DepthIndex);

        internal override string HostText => Drawn.Where(v => v.Kind == Visual.Type.Text).Select(v => (string)v.Map.Get(TextVisualProperty.Text)).FirstOrDefault();

        internal override void DumpExtra(StringBuilder line)
        {
            line.Append(" visuals=[").Append(string.Join(", ", Drawn)).Append(']');
        }
    }

    public class CustomViewRegistry
    {
        public static CustomViewRegistry Instance { get; } = new CustomViewRegistry();

        /// <summary>The host creates no view by its type name, so nothing is kept.</summary>
        public void Register(Func<CustomView> createFunction, Type viewType)
        {
        }
    }

    public static class PivotPoint
    {
        public static Position Center => new Position(0.5f, 0.5f);
        public static Position CenterRight => new Position(1, 0.5f);
    }

    public static class ParentOrigin
    {
        public static Position Center => new Position(0.5f, 0.5f);
        public static Position CenterRight => new Position(1, 0.5f);
    }
}
