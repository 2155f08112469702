namespace Host
{
    public static class ChallengeScene
    {
        public static void Build()
        {
            Scenes.EnsurePregameManagers();
        }
    }
}
