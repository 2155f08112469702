namespace Core.Logic
{
    /// <summary>
    /// What the menus ask of the running game mode's logic, practice or challenge.
    /// </summary>
    public interface IngameLogicInterface
    {
        BallBehavior GetBallBehavior();
        ResultData GetCurrentResultData();
        ResultData GetPreviousResultData();
        void ShootTest();
        void RequestDeleteLatestShot();
        void SetCameraType(CAMERA_ANGLE cam);
        void UpdateLineDisplay();
        void SetActiveCenterLine(bool isActive);
        void SetActiveRangeMarkers(bool isActive);
    }
}
