// The scenes the scripts load, each built by its builder as the Unity scene file would hold it.
using UnityEngine;

namespace Play
{
    public static class Scenes
    {
        public static void Register()
        {
            Host.RegisterScene("Main", MainScene.Build);
            Host.RegisterScene("Intro", IntroScene.Build);
            Host.RegisterScene("Normal", NormalScene.Build);
            Host.RegisterScene("Story", StoryScene.Build);
            Host.RegisterScene("Ingame", IngameScene.Build);
            Host.RegisterScene("HowTo", IngameScene.Build);
            Host.RegisterScene("CollectionBook", CollectionBookScene.Build);
            Host.RegisterScene("Ending", EndingScene.Build);
        }
    }
}
