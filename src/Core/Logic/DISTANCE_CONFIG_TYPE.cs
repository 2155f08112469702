namespace Core.Logic
{
    /// <summary>
    /// Ball types, each with its own distance bands; the values index the ball type toggles of the
    /// setting menu.
    /// </summary>
    public enum DISTANCE_CONFIG_TYPE
    {
        PRACTICE,
        COURSE,
        NORMAL
    }
}
