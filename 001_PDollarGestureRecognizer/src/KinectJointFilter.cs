/// <summary>
/// Smoothing parameters of the joint filter (double exponential smoothing of the joint positions).
/// </summary>
public class KinectJointFilter
{
    /// <summary>
    /// Keeps the five smoothing parameters exactly as given, without checking their ranges. The
    /// constructor only forwards to Init, so Init can replace all five values later. No shown
    /// member reads them.
    /// </summary>
    private float _smoothing;
    private float _correction;
    private float _prediction;
    private float _jitterRadius;
    private float _maxDeviationRadius;

    public KinectJointFilter(float smoothing, float correction, float prediction, float jitterRadius, float maxDeviationRadius)
    {
        Init(smoothing, correction, prediction, jitterRadius, maxDeviationRadius);
    }

    public void Init(float smoothing, float correction, float prediction, float jitterRadius, float maxDeviationRadius)
    {
        _smoothing = smoothing;
        _correction = correction;
        _prediction = prediction;
        _jitterRadius = jitterRadius;
        _maxDeviationRadius = maxDeviationRadius;
    }
}
