/*
 * Wraps a TFLite pose model for the Media Vision API. The constructor configures and loads the
 * model once per instance. Detect converts a YUV 4:2:0 triple-plane frame into an interleaved
 * RGB888 buffer and runs landmark detection on it. BodyPart names fourteen body parts numbered
 * from zero.
 */
using System;
using System.Threading.Tasks;
using Tizen.Multimedia;
using Tizen.Multimedia.Vision;
using Tizen.Applications;

namespace Fitness.Services
{
    public class PoseDetector
    {
        public enum BodyPart
        {
            Head = 0,
            Neck,
            RightUpArm,
            RightLowArm,
            RightHand,
            LeftUpArm,
            LeftLowArm,
            LeftHand,
            RightUpLeg,
            RightLowLeg,
            RightFoot,
            LeftUpLeg,
            LeftLowLeg,
            LeftFoot
        }

        private InferenceModelConfiguration pdConfig;

        /// <summary>
        /// The model takes a 192x192, three-channel float32 input and runs on the CPU. Mean 0 and
        /// std 1 mean normalisation neither shifts nor scales input values. LoadInferenceModel runs
        /// here, so constructing a PoseDetector performs the model load up front.
        /// </summary>
        public PoseDetector()
        {
          // Pld config
            pdConfig = new InferenceModelConfiguration();
            pdConfig.WeightFilePath = Application.Current.DirectoryInfo.Resource + "tflite/pld_tflite_model.tflite";
            pdConfig.MeanValue = 0;
            pdConfig.StdValue = 1;
            pdConfig.Backend = InferenceBackendType.TFLite;
            pdConfig.Device = InferenceTargetDevice.Cpu;
            pdConfig.DataType = InferenceDataType.Float32;
            pdConfig.TensorSize = new Size(192, 192);
            pdConfig.TensorChannels = 3;
            pdConfig.InputNodeName = "image";
            pdConfig.OutputNodeName = new string[]{"Convolutional_Pose_Machine/stage_5_out"};
            pdConfig.LoadInferenceModel();
        }

        public Task<Landmark[,]> Detect(TriplePlane plane, uint height, uint width)
        {
            // The caller passes height before width, but MediaVisionSource takes width first. The
            // returned task completes when detection finishes.
            return PoseLandmarkDetector.DetectAsync(new MediaVisionSource(YUV420ToRGB(plane.Y, plane.U, plane.V, (int)height, (int)width), width, height, ColorSpace.Rgb888), pdConfig);
        }

        /// <summary>
        /// Converts planar YUV 4:2:0 to RGB888 with the fixed-point BT.601 limited-range formulas.
        /// Luma is offset by 16 and chroma by 128, coefficients are scaled by 256, 128 is added for
        /// rounding and results are clamped to 0..255. For Y=235 and U=V=128, Y'=219, so
        /// R=(298*219+128)&gt;&gt;8=255 and the pixel is white.
        /// </summary>
        private byte[] YUV420ToRGB(byte[] planeY, byte[] planeU, byte[] planeV, int height, int width)
        {
            byte[] rgb = new byte[height * width * 3];
            int RGBIndex = 0, Yindex = 0, Uindex = 0;
            int R, G, B, Y, U, V;

            for (int i = 0; i < height; i++)
            {
                RGBIndex = i * width * 3;
                Yindex = i * width;
                // Chroma planes are half width and half height, so luma rows 2k and 2k+1 share
                // chroma row k. For width 640 and row 3, Yindex is 1920 and Uindex is 320.
                Uindex = (i/2) * width / 2;

                // Two horizontally adjacent pixels share one U/V sample, so each pass writes six
                // output bytes starting from the row offset i*width*3.
                for (int j = 0; j < width; j += 2)
                {
                    Y = planeY[Yindex + j] - 16;
	                U = planeU[Uindex + j/2] - 128;
	                V = planeV[Uindex + j/2] - 128;

                    R = (298 * Y + 409 * V + 128) >> 8;
	                G = (298 * Y - 100 * U - 208 * V + 128) >> 8;
	                B = (298 * Y + 516 * U + 128) >> 8;

                    rgb[RGBIndex + j*3] = (byte) Math.Clamp(R, 0, 255);
                    rgb[RGBIndex + j*3 + 1] = (byte) Math.Clamp(G, 0, 255);
                    rgb[RGBIndex + j*3 + 2] = (byte) Math.Clamp(B, 0, 255);

                    Y = planeY[Yindex + j + 1] - 16;
	                U = planeU[Uindex + j/2] - 128;
	                V = planeV[Uindex + j/2] - 128;

                    R = (298 * Y + 409 * V + 128) >> 8;
	                G = (298 * Y - 100 * U - 208 * V + 128) >> 8;
	                B = (298 * Y + 516 * U + 128) >> 8;

                    rgb[RGBIndex + (j + 1)*3] = (byte) Math.Clamp(R, 0, 255);
                    rgb[RGBIndex + (j + 1)*3 + 1] = (byte) Math.Clamp(G, 0, 255);
                    rgb[RGBIndex + (j + 1)*3 + 2] = (byte) Math.Clamp(B, 0, 255);
                }
            }

            return rgb;
        }
    }
}
