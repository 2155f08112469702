namespace Core.Logic
{
    /// <summary>
    /// Camera choices; the values index the camera states of the ingame scenes, and practice offers
    /// all but FOLLOW_BALL.
    /// </summary>
    public enum CAMERA_ANGLE
    {
        FIRST_PERSON,
        FIRST_PERSON_FAR,
        DYNAMIC,
        DOWNRANGE,
        FOLLOW_BALL,
        DEGREE45
    }
}
