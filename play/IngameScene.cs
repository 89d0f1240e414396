namespace Play
{
    public static class IngameScene
    {
        public static void Build() { }
    }
}
