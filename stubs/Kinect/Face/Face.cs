// Stand-in for the Kinect v2 SDK's face stream (Microsoft.Kinect.Face): face results of the fed body.
using System;
using System.Collections.Generic;
using Windows.Kinect;

namespace Microsoft.Kinect.Face
{
    [Flags]
    public enum FaceFrameFeatures
    {
        None = 0,
        RotationOrientation = 16,
        RightEyeClosed = 64,
        LeftEyeClosed = 128,
        LookingAway = 1024
    }

    public enum FaceProperty { LeftEyeClosed = 3, RightEyeClosed = 4 }

    public enum DetectionResult { Unknown = 0, No = 1, Yes = 3 }

    public class FaceFrameSource
    {
        readonly KinectSensor _sensor;

        FaceFrameSource(KinectSensor sensor, ulong trackingId)
        {
            _sensor = sensor;
            TrackingId = trackingId;
        }

        /// <summary>
        /// The features argument is dropped in this stub, so every frame carries the same eye
        /// properties and rotation whatever was asked. The SDK's source keeps the requested
        /// features and fills in only those.
        /// </summary>
        public static FaceFrameSource Create(KinectSensor sensor, ulong initialTrackingId, FaceFrameFeatures initialFaceFrameFeatures)
        {
            return new FaceFrameSource(sensor, initialTrackingId);
        }

        /// <summary>The body whose face this source follows.</summary>
        public ulong TrackingId { get; set; }

        /// <summary>True while TrackingId names the tracked fed body.</summary>
        public bool IsTrackingIdValid { get { return KinectFeed.IsTrackedBody(TrackingId); } }

        public FaceFrameReader OpenReader() { return new FaceFrameReader(this, _sensor); }
    }

    public class FaceFrameReader : IDisposable
    {
        readonly FaceFrameSource _source;
        readonly KinectSensor _sensor;
        int _seenFrame = -1;

        internal FaceFrameReader(FaceFrameSource source, KinectSensor sensor)
        {
            _source = source;
            _sensor = sensor;
        }

        /// <summary>A frame once after each change the host feeds, while the source follows the tracked body; else null.</summary>
        public FaceFrame AcquireLatestFrame()
        {
            if (!_source.IsTrackingIdValid || !KinectFeed.TakeFrame(_sensor, ref _seenFrame))
                return null;
            return new FaceFrame(new FaceFrameResult(KinectFeed.FaceSnapshot(), KinectFeed.FaceRotation));
        }

        public void Dispose() { }
    }

    public class FaceFrame : IDisposable
    {
        internal FaceFrame(FaceFrameResult result) { FaceFrameResult = result; }

        public FaceFrameResult FaceFrameResult { get; private set; }

        public void Dispose() { }
    }

    public class FaceFrameResult
    {
        internal FaceFrameResult(IReadOnlyDictionary<FaceProperty, DetectionResult> properties, Windows.Kinect.Vector4 rotation)
        {
            FaceProperties = properties;
            FaceRotationQuaternion = rotation;
        }

        public IReadOnlyDictionary<FaceProperty, DetectionResult> FaceProperties { get; private set; }

        public Windows.Kinect.Vector4 FaceRotationQuaternion { get; private set; }
    }
}
