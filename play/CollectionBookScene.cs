namespace Play
{
    public static class CollectionBookScene
    {
        public static void Build() { }
    }
}
