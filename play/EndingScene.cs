namespace Play
{
    public static class EndingScene
    {
        public static void Build() { }
    }
}
