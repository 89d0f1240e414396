// A player's session for a test: the host's game on a save folder of the test's own.
using System;
using System.IO;
using Play;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Session
    {
        // Prefs the player has after the first visit: intro seen, how-to done.
        public const string Seen = "{\"Intro\":0,\"HowTo\":1}";

        public static string NewSaveFolder()
        {
            string save = Path.Combine(Path.GetTempPath(), "skyisland-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(save);
            return save;
        }

        public static Game Start(string prefs = null, string save = null)
        {
            save ??= NewSaveFolder();
            if (prefs != null) File.WriteAllText(Path.Combine(save, "PlayerPrefs.json"), prefs);
            return new Game(null, save);
        }

        // Progress the player already has, saved through the game's own UserDatabase.
        public static void Clear(params string[] keys)
        {
            foreach (string key in keys)
            {
                string[] parts = key.Split('_');
                var map = UserDatabase.Instance.userData.mapData[parts[0]];
                if (parts.Length == 1) map.isClear = "1";
                else map.completeDivision[int.Parse(parts[1])] = "1";
            }
            UserDatabase.Instance.SaveUserData();
        }
    }
}
