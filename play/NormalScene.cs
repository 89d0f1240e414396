namespace Play
{
    public static class NormalScene
    {
        public static void Build() { }
    }
}
