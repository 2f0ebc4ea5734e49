/*
 * Start takes the default Kinect sensor, opens a colour frame reader, and sizes a texture and a
 * byte buffer for one RGBA frame, opening the sensor if it is closed. Each Update converts the
 * newest frame to RGBA in the buffer, loads the bytes into the texture, uploads them with Apply
 * and disposes the frame. Without a sensor the reader stays null, Update does nothing and
 * GetColorTexture returns null. On quit the reader is disposed before the sensor is closed.
 */
using UnityEngine;
using Windows.Kinect;

/// <summary>
/// Opens the Kinect colour stream and copies each new colour frame into a texture.
/// </summary>
public class ColorSourceManager : MonoBehaviour
{
    private KinectSensor _sensor;
    private ColorFrameReader _reader;
    private Texture2D _texture;
    private byte[] _data;

    public Texture GetColorTexture()
    {
        return _texture;
    }

    void Start()
    {
        _sensor = KinectSensor.GetDefault();

        if (_sensor != null)
        {
            _reader = _sensor.ColorFrameSource.OpenReader();
            FrameDescription description = _sensor.ColorFrameSource.CreateFrameDescription(ColorImageFormat.Rgba);
            _texture = new Texture2D(description.Width, description.Height);
            // One byte per channel per pixel: at 4 bytes a pixel, a 100x100 frame needs 40,000
            // bytes.
            _data = new byte[description.BytesPerPixel * description.LengthInPixels];

            if (!_sensor.IsOpen)
            {
                _sensor.Open();
            }
        }
    }

    void Update()
    {
        if (_reader == null)
        {
            return;
        }

        ColorFrame frame = _reader.AcquireLatestFrame();
        if (frame != null)
        {
            frame.CopyConvertedFrameDataToArray(_data, ColorImageFormat.Rgba);
            _texture.LoadRawTextureData(_data);
            _texture.Apply();
            frame.Dispose();
        }
    }

    void OnApplicationQuit()
    {
        if (_reader != null)
        {
            _reader.Dispose();
            _reader = null;
        }

        if (_sensor != null && _sensor.IsOpen)
        {
            _sensor.Close();
        }
    }
}
