namespace Core.Logic
{
    /// <summary>
    /// Trail width choices; the values index the thickness toggles of the club selection menu.
    /// </summary>
    public enum TRAJECTORY_THICKNESS
    {
        THIN,
        NORMAL,
        THICK
    }
}
