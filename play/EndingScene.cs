// Builds the Ending scene: the closing message and the button back to Main.

namespace Play
{
    public static class EndingScene
    {
        public static void Build()
        {
            var ui = Kit.Canvas(out _).transform;
            var ending = Kit.Obj("Ending").Add<Ending>();
            Kit.Text("EndingText", ui, "The End");
            Kit.Button("GoMain", ui, "Ending.GoMain", ending.GoMain);
        }
    }
}
