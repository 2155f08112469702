namespace Sensor
{
    /// <summary>
    /// Where the ball sat when the shot was triggered. Same numbers as
    /// RIPE.RIPEBoxBallPositionType, so the SDK value converts by a cast.
    /// </summary>
    public enum BoxBallPositionType
    {
        BALL_POSITION_OK = 0,
        BALL_POSITION_NEAR,
        BALL_POSITION_FAR,
        BALL_POSITION_UNKNOWN
    }
}
