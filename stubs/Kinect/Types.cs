// Stand-in for the Kinect v2 SDK (Windows.Kinect): the enums and value types the game uses.
namespace Windows.Kinect
{
    // Numbered as in the SDK; the game walks SpineBase..ThumbRight and compares states by order.
    public enum JointType
    {
        SpineBase = 0, SpineMid = 1, Neck = 2, Head = 3,
        ShoulderLeft = 4, ElbowLeft = 5, WristLeft = 6, HandLeft = 7,
        ShoulderRight = 8, ElbowRight = 9, WristRight = 10, HandRight = 11,
        HipLeft = 12, KneeLeft = 13, AnkleLeft = 14, FootLeft = 15,
        HipRight = 16, KneeRight = 17, AnkleRight = 18, FootRight = 19,
        SpineShoulder = 20, HandTipLeft = 21, ThumbLeft = 22, HandTipRight = 23, ThumbRight = 24
    }

    public enum HandState { Unknown = 0, NotTracked = 1, Open = 2, Closed = 3, Lasso = 4 }

    public enum TrackingState { NotTracked = 0, Inferred = 1, Tracked = 2 }

    public enum TrackingConfidence { Low = 0, High = 1 }

    public enum ColorImageFormat { Rgba = 3 }

    /// <summary>A point in camera space, in metres from the sensor.</summary>
    public struct CameraSpacePoint
    {
        public float X;
        public float Y;
        public float Z;
    }

    public struct Joint
    {
        public JointType JointType;
        public CameraSpacePoint Position;
        public TrackingState TrackingState;
    }

    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w)
        {
            X = x; Y = y; Z = z; W = w;
        }
    }
}
