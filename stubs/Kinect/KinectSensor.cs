// Stand-in for the Kinect v2 SDK's KinectSensor: one sensor whose data comes from KinectFeed.
namespace Windows.Kinect
{
    public class KinectSensor
    {
        static KinectSensor _default;

        public static KinectSensor GetDefault()
        {
            if (_default == null)
                _default = new KinectSensor();
            return _default;
        }

        KinectSensor()
        {
            BodyFrameSource = new BodyFrameSource(this);
            ColorFrameSource = new ColorFrameSource(this);
        }

        public bool IsOpen { get; private set; }

        /// <summary>True while the sensor is open and the host says one is connected.</summary>
        public bool IsAvailable { get { return IsOpen && KinectFeed.SensorConnected; } }

        public BodyFrameSource BodyFrameSource { get; private set; }

        public ColorFrameSource ColorFrameSource { get; private set; }

        public void Open() { IsOpen = true; }

        public void Close() { IsOpen = false; }
    }
}
