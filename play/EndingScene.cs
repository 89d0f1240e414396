// Builds the Ending scene: the closing message and the button back to Main.
using UnityEngine;

namespace Play
{
    public static class EndingScene
    {
        public static void Build()
        {
            MainScene.Cameras();
            var ui = MainScene.Canvas().transform;
            var ending = Kit.Obj("Ending").Add<Ending>();
            Kit.Text("EndingText", ui, "The End");
            Kit.Button("GoMain", ui, "Ending.GoMain", ending.GoMain);
        }
    }
}
