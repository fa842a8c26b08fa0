// Stand-in for the device: the display toolkit's value types (colours, vectors, sizes, positions, extents).
using System;
using System.Globalization;

namespace Tizen.NUI
{
    public delegate R EventHandlerWithReturnType<T, E, R>(T source, E e);

    public class Vector2
    {
        public Vector2(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get => X; set => X = value; }
        public float Height { get => Y; set => Y = value; }
    }

    public class Vector4
    {
        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float W { get; set; }
        public static implicit operator Vector4(float value) => new Vector4(value, value, value, value);
        public float R => X;
        public float G => Y;
        public float B => Z;
        public float A => W;
    }

    public class Color
    {
        public Color(float r, float g, float b, float a) { R = r; G = g; B = b; A = a; }

        /// <summary>"#RRGGBB" or "#RRGGBBAA".</summary>
        public Color(string hex)
        {
            string h = hex.TrimStart('#');
            float Part(int i) => int.Parse(h.Substring(i, 2), NumberStyles.HexNumber) / 255f;
            R = Part(0); G = Part(2); B = Part(4); A = h.Length >= 8 ? Part(6) : 1f;
        }

        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }
        public float A { get; set; }

        public static Color Transparent => new Color(0, 0, 0, 0);
        public static Color White => new Color(1, 1, 1, 1);
        public static Color Black => new Color(0, 0, 0, 1);

        public static implicit operator Vector4(Color c) => c == null ? null : new Vector4(c.R, c.G, c.B, c.A);
        public static implicit operator Color(Vector4 v) => v == null ? null : new Color(v.X, v.Y, v.Z, v.W);

        public override string ToString()
        {
            int B8(float f) => (int)Math.Round(Math.Clamp(f, 0f, 1f) * 255);
            return $"#{B8(R):X2}{B8(G):X2}{B8(B):X2}{B8(A):X2}";
        }
    }

    public class Position
    {
        public Position(float x, float y, float z = 0) { X = x; Y = y; Z = z; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public static Position operator +(Position a, Position b) => new Position(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static implicit operator Position(Position2D p) => new Position(p.X, p.Y);
    }

    public class Position2D
    {
        public Position2D(int x, int y) { X = x; Y = y; }
        public int X { get; set; }
        public int Y { get; set; }
        public static implicit operator Position2D(Position p) => new Position2D((int)p.X, (int)p.Y);
    }

    public class Size
    {
        public Size(float width, float height) { Width = width; Height = height; }
        public float Width { get; set; }
        public float Height { get; set; }
        public static implicit operator Size(Size2D s) => new Size(s.Width, s.Height);
    }

    public class Size2D
    {
        public Size2D(int width, int height) { Width = width; Height = height; }
        public int Width { get; set; }
        public int Height { get; set; }
        public static implicit operator Size2D(Size s) => new Size2D((int)s.Width, (int)s.Height);
    }

    public class Rectangle
    {
        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class Extents
    {
        public Extents(ushort start, ushort end, ushort top, ushort bottom) { Start = start; End = end; Top = top; Bottom = bottom; }
        public ushort Start { get; set; }
        public ushort End { get; set; }
        public ushort Top { get; set; }
        public ushort Bottom { get; set; }
    }

    public class Shadow
    {
        /// <summary>
        /// The blur radius is dropped in this stub and nothing keeps it, while NUI's Shadow stores
        /// it and exposes it as BlurRadius.
        /// </summary>
        public Shadow(float blurRadius, Color color, Vector2 offset = null)
        {
            Color = color; Offset = offset;
        }
        public Color Color { get; }
        public Vector2 Offset { get; }
    }

    /// <summary>Scaled pixels to pixels, at a scale of 1 on this device.</summary>
    public static class GraphicsTypeExtensions
    {
        public static int SpToPx(this int sp) => sp;
        public static float SpToPx(this float sp) => sp;
        public static int PxToSp(this int px) => px;
        public static float PxToSp(this float px) => px;
        public static Extents SpToPx(this Extents e) => new Extents(e.Start, e.End, e.Top, e.Bottom);
        public static Size2D SpToPx(this Size2D s) => new Size2D(s.Width, s.Height);
    }

    public enum HorizontalAlignment { Begin, Center, End }
    public enum VerticalAlignment { Top, Center, Bottom }
    public enum ResizePolicyType { FillToParent, FitToChildren }
    public enum PointStateType { Down = 0, Started = 0, Up = 1, Finished = 1, Motion, Leave, Stationary, Interrupted }
    public enum DisposeTypes { Explicit = 1, Implicit = 2 }
}
