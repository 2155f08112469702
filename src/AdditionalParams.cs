/*
 * Plain holder for four shot measurements: run, total distance and pin distance as Distance
 * values, plus club speed as a Speed. It can be built empty, field by field, or as a copy of
 * another instance.
 */
using UnityEngine;
using Sensor;

public class AdditionalParams
{
    public Distance run, totalDistance, pinDistance;
    public Speed clubSpeed;

    public AdditionalParams()
    {

    }
    /// <summary>
    /// Copies each of the four fields from the source instance, so a null argument throws
    /// NullReferenceException.
    /// </summary>
    public AdditionalParams(AdditionalParams additionalParams)
    {
        run = additionalParams.run;
        totalDistance = additionalParams.totalDistance;
        pinDistance = additionalParams.pinDistance;
        clubSpeed = additionalParams.clubSpeed;
    }
    public AdditionalParams(Distance _run, Distance _totalDistance,Distance _pinDistance,Speed _clubSpeed)
    {
        run = _run;
        totalDistance = _totalDistance;
        pinDistance = _pinDistance;
        clubSpeed = _clubSpeed;
    }
}
