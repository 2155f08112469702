namespace Host
{
    public static class PracticeScene
    {
        public static void Build()
        {
            Scenes.EnsurePregameManagers();
        }
    }
}
