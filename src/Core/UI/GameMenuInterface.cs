namespace Core.UI
{
    /// <summary>
    /// What the setting menu asks of the running game mode's main menu when a display setting
    /// changes.
    /// </summary>
    public interface GameMenuInterface
    {
        void OnToggleMainDistanceDisplay();
        void OnToggleBallSpinDisplay();
        void OnToggleHandedness();
        void OnShowDispensionToggled();
    }
}
