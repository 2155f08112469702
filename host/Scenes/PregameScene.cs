namespace Host
{
    public static class PregameScene
    {
        public static void Build()
        {
            Scenes.EnsurePregameManagers();
        }
    }
}
