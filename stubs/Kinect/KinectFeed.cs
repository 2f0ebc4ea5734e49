// Stand-in for the Kinect v2 sensor's input: the host sets here what the stand-in sensor reports.
using System.Collections.Generic;
using Microsoft.Kinect.Face;

namespace Windows.Kinect
{
    /// <summary>
    /// Host-facing: what the sensor sees. Every change below makes one new frame: after it, each
    /// open reader (body, colour, face) returns a frame once from AcquireLatestFrame, then null
    /// until the next change. Body index 0 is the fed body; the other five are untracked.
    /// Nothing is connected until the host sets SensorConnected.
    /// </summary>
    public static class KinectFeed
    {
        static int _frame;
        static bool _connected;
        static bool _tracked;
        static ulong _trackingId;
        static readonly Dictionary<JointType, Joint> _joints = new Dictionary<JointType, Joint>();
        static HandState _leftHand, _rightHand;
        static TrackingConfidence _leftConfidence, _rightConfidence;
        static readonly Dictionary<FaceProperty, DetectionResult> _face = new Dictionary<FaceProperty, DetectionResult>();

        static KinectFeed() { Reset(); }

        /// <summary>Whether a sensor is plugged in (KinectSensor.IsAvailable once opened).</summary>
        public static bool SensorConnected
        {
            get { return _connected; }
            set { _connected = value; Changed(); }
        }

        /// <summary>Whether the body is seen; each time it becomes tracked it gets a new TrackingId.</summary>
        public static bool BodyTracked
        {
            get { return _tracked; }
            set
            {
                if (value && !_tracked)
                    _trackingId++;
                _tracked = value;
                Changed();
            }
        }

        /// <summary>A joint's camera-space position in metres (x right, y up, z away from the sensor).</summary>
        public static void SetJoint(JointType joint, float x, float y, float z, TrackingState state = TrackingState.Tracked)
        {
            _joints[joint] = new Joint { JointType = joint, Position = new CameraSpacePoint { X = x, Y = y, Z = z }, TrackingState = state };
            Changed();
        }

        /// <summary>A hand's state and confidence (the game reacts to High confidence only).</summary>
        public static void SetHand(bool rightHand, HandState state, TrackingConfidence confidence = TrackingConfidence.High)
        {
            if (rightHand) { _rightHand = state; _rightConfidence = confidence; }
            else { _leftHand = state; _leftConfidence = confidence; }
            Changed();
        }

        /// <summary>A face property of the fed body, e.g. LeftEyeClosed = Yes. All start as No.</summary>
        public static void SetFace(FaceProperty property, DetectionResult result)
        {
            _face[property] = result;
            Changed();
        }

        /// <summary>The face's rotation quaternion (starts as identity).</summary>
        public static void SetFaceRotation(Vector4 rotation)
        {
            FaceRotation = rotation;
            Changed();
        }

        public static Vector4 FaceRotation { get; private set; }

        /// <summary>The colour camera's picture: 1920x1080x4 RGBA bytes, copied as is into colour frames; null is black.</summary>
        public static void SetColorPixels(byte[] rgba)
        {
            ColorPixels = rgba;
            Changed();
        }

        public static byte[] ColorPixels { get; private set; }

        /// <summary>Back to the start: no sensor, no body, joints untracked at 0, hands unknown, eyes open.</summary>
        public static void Reset()
        {
            _connected = false;
            _tracked = false;
            for (JointType j = JointType.SpineBase; j <= JointType.ThumbRight; j++)
                _joints[j] = new Joint { JointType = j };
            _leftHand = _rightHand = HandState.Unknown;
            _leftConfidence = _rightConfidence = TrackingConfidence.Low;
            foreach (FaceProperty p in System.Enum.GetValues(typeof(FaceProperty)))
                _face[p] = DetectionResult.No;
            FaceRotation = new Vector4(0, 0, 0, 1);
            ColorPixels = null;
            Changed();
        }

        static void Changed() { _frame++; }

        internal static bool TakeFrame(KinectSensor sensor, ref int seenFrame)
        {
            if (!sensor.IsAvailable || seenFrame == _frame)
                return false;
            seenFrame = _frame;
            return true;
        }

        internal static bool IsTrackedBody(ulong trackingId)
        {
            return _tracked && trackingId != 0 && trackingId == _trackingId;
        }

        internal static void FillBody(Body body, bool fed)
        {
            bool tracked = fed && _tracked;
            body.IsTracked = tracked;
            body.TrackingId = tracked ? _trackingId : 0;
            for (JointType j = JointType.SpineBase; j <= JointType.ThumbRight; j++)
                body.Joints[j] = tracked ? _joints[j] : new Joint { JointType = j };
            body.HandLeftState = tracked ? _leftHand : HandState.Unknown;
            body.HandRightState = tracked ? _rightHand : HandState.Unknown;
            body.HandLeftConfidence = tracked ? _leftConfidence : TrackingConfidence.Low;
            body.HandRightConfidence = tracked ? _rightConfidence : TrackingConfidence.Low;
        }

        internal static IReadOnlyDictionary<FaceProperty, DetectionResult> FaceSnapshot()
        {
            return new Dictionary<FaceProperty, DetectionResult>(_face);
        }
    }
}
