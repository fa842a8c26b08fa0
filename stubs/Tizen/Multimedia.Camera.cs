// Stand-in for the device: the camera. A previewing camera turns each picture the host's "frame"
// command gives (a PPM file) into an I420 preview frame, stamped with the host clock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Tizen.Multimedia
{
    public enum CameraDevice { Rear, Front }

    public enum ColorSpace { Rgb888 }

    public class Size
    {
        public Size(int width, int height) { Width = width; Height = height; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public struct Point
    {
        public Point(int x, int y) { X = x; Y = y; }
        public int X { get; set; }
        public int Y { get; set; }
    }

    public interface IPreviewPlane
    {
    }

    public class TriplePlane : IPreviewPlane
    {
        internal TriplePlane(byte[] y, byte[] u, byte[] v) { Y = y; U = u; V = v; }
        public byte[] Y { get; }
        public byte[] U { get; }
        public byte[] V { get; }
    }

    public class PreviewFrame
    {
        internal PreviewFrame(Size resolution, IPreviewPlane plane, TimeSpan timeStamp) { Resolution = resolution; Plane = plane; TimeStamp = timeStamp; }
        public Size Resolution { get; }
        public IPreviewPlane Plane { get; }
        public TimeSpan TimeStamp { get; }
    }

    public class PreviewEventArgs : EventArgs
    {
        internal PreviewEventArgs(PreviewFrame preview) { Preview = preview; }
        public PreviewFrame Preview { get; }
    }

    public class Camera : IDisposable
    {
        private static readonly List<Camera> Previewing = new List<Camera>();

        public Camera(CameraDevice device) { Device = device; }

        public CameraDevice Device { get; }

        public event EventHandler<PreviewEventArgs> Preview;

        public void StartPreview()
        {
            // A second start keeps one entry, and stopping a camera that is not previewing does
            // nothing, where the platform camera checks its state and throws.
            if (!Previewing.Contains(this)) Previewing.Add(this);
        }

        public void StopPreview() => Previewing.Remove(this);

        public void Dispose() => StopPreview();

        internal static void Reset() => Previewing.Clear();

        /// <summary>Each previewing camera delivers one frame made from the picture.</summary>
        internal static void DeliverFrame(string ppmFile)
        {
            // Frames come only from the host's pictures, and every previewing camera, front or
            // rear, gets the same frame object made once from one picture.
            PreviewFrame frame = ToI420(File.ReadAllBytes(ppmFile), TimeSpan.FromMilliseconds(NUI.Host.Clock));
            foreach (Camera camera in Previewing.ToArray())
            {
                camera.Preview?.Invoke(camera, new PreviewEventArgs(frame));
            }
        }

        // A PPM picture (P6, or P3 in text), 8 bits a channel, even width and height.
        private static PreviewFrame ToI420(byte[] ppm, TimeSpan timeStamp)
        {
            int at = 0;
            string Word()
            {
                while (at < ppm.Length && (char.IsWhiteSpace((char)ppm[at]) || ppm[at] == '#'))
                {
                    if (ppm[at] == '#') while (at < ppm.Length && ppm[at] != '\n') at++;
                    else at++;
                }
                int start = at;
                while (at < ppm.Length && !char.IsWhiteSpace((char)ppm[at])) at++;
                return Encoding.ASCII.GetString(ppm, start, at - start);
            }
            string magic = Word();
            int width = int.Parse(Word()), height = int.Parse(Word());
            Word();
            at++;
            byte[] rgb = new byte[width * height * 3];
            if (magic == "P6") Array.Copy(ppm, at, rgb, 0, rgb.Length);
            else if (magic == "P3") for (int i = 0; i < rgb.Length; i++) rgb[i] = byte.Parse(Word());
            else throw new InvalidDataException("not a PPM picture");

            byte[] y = new byte[width * height], u = new byte[width * height / 4], v = new byte[width * height / 4];
            for (int row = 0; row < height; row++)
            {
                for (int col = 0; col < width; col++)
                {
                    int p = (row * width + col) * 3, r = rgb[p], g = rgb[p + 1], b = rgb[p + 2];
                    y[row * width + col] = (byte)(((66 * r + 129 * g + 25 * b + 128) >> 8) + 16);
                    if (row % 2 == 0 && col % 2 == 0)
                    {
                        int c = row / 2 * (width / 2) + col / 2;
                        u[c] = (byte)(((-38 * r - 74 * g + 112 * b + 128) >> 8) + 128);
                        v[c] = (byte)(((112 * r - 94 * g - 18 * b + 128) >> 8) + 128);
                    }
                }
            }
            return new PreviewFrame(new Size(width, height), new TriplePlane(y, u, v), timeStamp);
        }
    }
}
