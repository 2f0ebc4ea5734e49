// Stand-in for the Kinect v2 SDK's colour stream: 1920x1080 RGBA frames whose pixels the host feeds.
using System;

namespace Windows.Kinect
{
    public class FrameDescription
    {
        internal FrameDescription(int width, int height, uint bytesPerPixel)
        {
            Width = width;
            Height = height;
            BytesPerPixel = bytesPerPixel;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public uint BytesPerPixel { get; private set; }
        public uint LengthInPixels { get { return (uint)(Width * Height); } }
    }

    public class ColorFrameSource
    {
        internal const int Width = 1920, Height = 1080;
        readonly KinectSensor _sensor;

        internal ColorFrameSource(KinectSensor sensor) { _sensor = sensor; }

        public FrameDescription CreateFrameDescription(ColorImageFormat format)
        {
            return new FrameDescription(Width, Height, 4);
        }

        public ColorFrameReader OpenReader() { return new ColorFrameReader(_sensor); }
    }

    public class ColorFrameReader : IDisposable
    {
        readonly KinectSensor _sensor;
        int _seenFrame = -1;

        internal ColorFrameReader(KinectSensor sensor) { _sensor = sensor; }

        /// <summary>A frame once after each change the host feeds; null when there is none new.</summary>
        public ColorFrame AcquireLatestFrame()
        {
            if (!KinectFeed.TakeFrame(_sensor, ref _seenFrame))
                return null;
            return new ColorFrame();
        }

        public void Dispose() { }
    }

    public class ColorFrame : IDisposable
    {
        internal ColorFrame() { }

        /// <summary>Copies the fed RGBA pixels (black when none were fed) into data.</summary>
        public void CopyConvertedFrameDataToArray(byte[] data, ColorImageFormat format)
        {
            byte[] pixels = KinectFeed.ColorPixels;
            if (pixels == null)
                Array.Clear(data, 0, data.Length);
            else
                Array.Copy(pixels, data, Math.Min(pixels.Length, data.Length));
        }

        public void Dispose() { }
    }
}
