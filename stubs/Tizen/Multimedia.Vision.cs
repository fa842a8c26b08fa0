// Stand-in for the device: the vision engine's pose landmark detection. No model runs: each body
// part is found at the centre of the pixels of its marker colour, from this palette (RGB), in the
// order of the parts: head, neck, right shoulder, right elbow, right hand, left shoulder, left
// elbow, left hand, right hip, right knee, right foot, left hip, left knee, left foot.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Tizen.Multimedia.Vision
{
    public enum InferenceBackendType { TFLite }
    public enum InferenceTargetDevice { Cpu }
    public enum InferenceDataType { Float32 }

    public class InferenceModelConfiguration
    {
        internal bool Loaded;

        public string WeightFilePath { get; set; }
        public double MeanValue { get; set; }
        public double StdValue { get; set; }
        public InferenceBackendType Backend { get; set; }
        public InferenceTargetDevice Device { get; set; }
        public InferenceDataType DataType { get; set; }
        public Size TensorSize { get; set; }
        public int TensorChannels { get; set; }
        public string InputNodeName { get; set; }
        public string[] OutputNodeName { get; set; }

        public void LoadInferenceModel()
        {
            if (!File.Exists(WeightFilePath))
            {
                throw new FileNotFoundException("no model file", WeightFilePath);
            }
            Loaded = true;
        }
    }

    public class MediaVisionSource
    {
        public MediaVisionSource(byte[] buffer, uint width, uint height, ColorSpace colorSpace)
        {
            Buffer = buffer; Width = width; Height = height; Colorspace = colorSpace;
        }

        internal byte[] Buffer { get; }
        public uint Width { get; }
        public uint Height { get; }
        public ColorSpace Colorspace { get; }
    }

    public struct Landmark
    {
        public Point Location { get; internal set; }
        /// <summary>1 where the part was found, 0 where not.</summary>
        public float Score { get; internal set; }
    }

    public static class PoseLandmarkDetector
    {
        internal static readonly int[][] Palette =
        {
            new[] { 255, 0, 0 }, new[] { 0, 255, 0 }, new[] { 0, 0, 255 }, new[] { 255, 255, 0 }, new[] { 255, 0, 255 },
            new[] { 0, 255, 255 }, new[] { 128, 0, 0 }, new[] { 0, 128, 0 }, new[] { 0, 0, 128 }, new[] { 128, 128, 0 },
            new[] { 128, 0, 128 }, new[] { 0, 128, 128 }, new[] { 255, 128, 0 }, new[] { 128, 0, 255 },
        };

        private const int Tolerance = 24;

        /// <summary>One pose: [0, part] for each of the 14 parts.</summary>
        public static Task<Landmark[,]> DetectAsync(MediaVisionSource source, InferenceModelConfiguration config)
        {
            if (config == null || !config.Loaded) throw new InvalidOperationException("the inference model is not loaded");
            if (source.Colorspace != ColorSpace.Rgb888) throw new NotSupportedException("colour space " + source.Colorspace);
            var landmarks = new Landmark[1, Palette.Length];
            var sums = new long[Palette.Length, 3];
            for (int i = 0; i < source.Width * source.Height; i++)
            {
                int r = source.Buffer[i * 3], g = source.Buffer[i * 3 + 1], b = source.Buffer[i * 3 + 2];
                for (int part = 0; part < Palette.Length; part++)
                {
                    int[] c = Palette[part];
                    if (Math.Abs(r - c[0]) <= Tolerance && Math.Abs(g - c[1]) <= Tolerance && Math.Abs(b - c[2]) <= Tolerance)
                    {
                        sums[part, 0] += i % source.Width;
                        sums[part, 1] += i / source.Width;
                        sums[part, 2]++;
                        break;
                    }
                }
            }
            for (int part = 0; part < Palette.Length; part++)
            {
                long n = sums[part, 2];
                landmarks[0, part] = n == 0
                    ? new Landmark { Location = new Point(-1, -1), Score = 0 }
                    : new Landmark { Location = new Point((int)(sums[part, 0] / n), (int)(sums[part, 1] / n)), Score = 1 };
            }
            return Task.FromResult(landmarks);
        }
    }
}
