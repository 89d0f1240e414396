namespace Play
{
    public static class StoryScene
    {
        public static void Build() { }
    }
}
