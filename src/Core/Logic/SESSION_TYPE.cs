namespace Core.Logic
{
    /// <summary>
    /// Kind of a stored session: practice, or one of the three challenge modes.
    /// </summary>
    public enum SESSION_TYPE
    {
        PRACTICE,
        CLOSEST_TO_PIN,
        LONGEST_DRIVE,
        TARGET_MODE
    }
}
