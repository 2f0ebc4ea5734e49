/*
 * Init must run first: it takes the default Kinect sensor, opens a body frame reader on it and
 * opens the sensor if it is closed. Without a sensor the reader stays null and Update does
 * nothing. Each Update polls the newest body frame, sizes Data to the sensor's body count once,
 * refreshes it in place and disposes the frame. On quit the reader is disposed before the sensor
 * is closed.
 */
using UnityEngine;
using Windows.Kinect;

/// <summary>
/// Opens the Kinect sensor and its body stream, and refreshes the bodies from each new body frame.
/// </summary>
public class BodySourceManager : MonoBehaviour
{
    private BodyFrameReader _reader;

    public KinectSensor Sensor { get; private set; }

    public Body[] Data { get; private set; }

    public void Init()
    {
        Sensor = KinectSensor.GetDefault();

        if (Sensor != null)
        {
            _reader = Sensor.BodyFrameSource.OpenReader();

            if (!Sensor.IsOpen)
            {
                Sensor.Open();
            }
        }
    }

    void Update()
    {
        if (_reader == null)
        {
            return;
        }

        BodyFrame frame = _reader.AcquireLatestFrame();
        // Null when no new frame is ready; Data then keeps the last bodies.
        if (frame == null)
        {
            return;
        }

        if (Data == null)
        {
            Data = new Body[Sensor.BodyFrameSource.BodyCount];
        }

        frame.GetAndRefreshBodyData(Data);
        frame.Dispose();
    }

    void OnApplicationQuit()
    {
        if (_reader != null)
        {
            _reader.Dispose();
            _reader = null;
        }

        if (Sensor != null && Sensor.IsOpen)
        {
            Sensor.Close();
        }
    }
}
