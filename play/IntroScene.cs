// Builds the Intro scene: the story lines over the orb, with Skip; IntroTimeline stands in for the animation clip.
using System.Collections;
using UnityEngine;

namespace Play
{
    public static class IntroScene
    {
        public static void Build()
        {
            var scaler = Kit.Canvas(out _);
            var ui = scaler.transform;
            var intro = Kit.Obj("Intro").Add<Intro>(("uiCanvasScaler", scaler), ("topUserInterfases", new RectTransform[0]));
            Kit.Set(intro, "orbTrans", Kit.Obj("Orb").transform);
            Kit.Set(intro, "backgroundBottom", Kit.Image("BackgroundBottom", ui).rectTransform);
            Kit.Set(intro, "text", Kit.Text("StoryText", ui));
            Kit.Button("Skip", ui, "Intro.SkipButton", intro.SkipButton);
            intro.gameObject.Add<IntroTimeline>(("intro", intro));
        }
    }

    // The intro clip's events: ScriptChange(0..5), one line every 3 seconds from the start.
    public class IntroTimeline : MonoBehaviour
    {
        public Intro intro;

        IEnumerator Start()
        {
            for (int i = 0; i < 6; i++)
            {
                intro.ScriptChange(i);
                yield return new WaitForSeconds(3);
            }
        }
    }
}
