// Stand-in for the Kinect v2 SDK's body stream (BodyFrameSource, BodyFrameReader, BodyFrame, Body).
using System;
using System.Collections.Generic;

namespace Windows.Kinect
{
    public class BodyFrameSource
    {
        readonly KinectSensor _sensor;

        internal BodyFrameSource(KinectSensor sensor) { _sensor = sensor; }

        public int BodyCount { get { return 6; } }

        public BodyFrameReader OpenReader() { return new BodyFrameReader(_sensor); }
    }

    public class BodyFrameReader : IDisposable
    {
        readonly KinectSensor _sensor;
        int _seenFrame = -1;

        internal BodyFrameReader(KinectSensor sensor) { _sensor = sensor; }

        /// <summary>A frame once after each change the host feeds; null when there is none new.</summary>
        public BodyFrame AcquireLatestFrame()
        {
            if (!KinectFeed.TakeFrame(_sensor, ref _seenFrame))
                return null;
            return new BodyFrame();
        }

        public void Dispose() { }
    }

    public class BodyFrame : IDisposable
    {
        internal BodyFrame() { }

        /// <summary>Fills the list (creating missing bodies): index 0 is the fed body, the others are untracked.</summary>
        public void GetAndRefreshBodyData(IList<Body> bodies)
        {
            for (int i = 0; i < bodies.Count; i++)
            {
                if (bodies[i] == null)
                    bodies[i] = new Body();
                KinectFeed.FillBody(bodies[i], i == 0);
            }
        }

        public void Dispose() { }
    }

    public class Body
    {
        internal Body()
        {
            Joints = new Dictionary<JointType, Joint>();
            for (JointType j = JointType.SpineBase; j <= JointType.ThumbRight; j++)
                Joints[j] = new Joint { JointType = j };
        }

        public bool IsTracked { get; internal set; }
        public ulong TrackingId { get; internal set; }
        public Dictionary<JointType, Joint> Joints { get; private set; }
        public HandState HandLeftState { get; internal set; }
        public HandState HandRightState { get; internal set; }
        public TrackingConfidence HandLeftConfidence { get; internal set; }
        public TrackingConfidence HandRightConfidence { get; internal set; }
    }
}
