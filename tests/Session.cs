// A player's session for a test: the host's game on a save folder of the test's own.
using System;
using System.IO;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class Session
    {
        // Prefs the player has after the first visit: intro seen, how-to done, board tutorial seen.
        public const string Seen = "{\"Intro\":0,\"HowTo\":1,\"Tutorial\":0}";

        public static string NewSaveFolder()
        {
            string save = Path.Combine(Path.GetTempPath(), "skyisland-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(save);
            return save;
        }

        public static Game Start(string prefs = null, string save = null)
        {
            save ??= NewSaveFolder();
            // Written before the Game is made, so the prefs are in the folder from the start.
            if (prefs != null) File.WriteAllText(Path.Combine(save, "PlayerPrefs.json"), prefs);
            return new Game(null, save);
        }

        // Progress the player already has, saved through the game's own UserDatabase.
        public static void Clear(params string[] keys)
        {
            foreach (string key in keys)
            {
                // A key is "map" for a whole map or "map_division" for one division, so "1001_2"
                // sets completeDivision[2].
                string[] parts = key.Split('_');
                var map = UserDatabase.Instance.userData.mapData[parts[0]];
                if (parts.Length == 1) map.isClear = "1";
                else map.completeDivision[int.Parse(parts[1])] = "1";
            }
            // Saved once, after all keys are set.
            UserDatabase.Instance.SaveUserData();
        }
    
        // Opens a normal stage from Main (stage keys 1001.. are on the 10x10 list).
        public static string Open(Game game, string key)
        {
            // The Main button number comes from the thousands digit of the key: "1001" gives 1*5+5
            // = 10, and "2003" gives 15.
            game.Do("press Main.NormalButton " + (int.Parse(key) / 1000 * 5 + 5));
            return game.Do("press Content.ContentButton " + key);
        }

        // Taps a button a second time before the scene that the first tap loads comes in.
        public static string TapTwice(Game game, string label)
        {
            // Invoking onClick directly makes the first tap without waiting for its scene, so the
            // second press lands before the scene changes.
            Kit.Find<UnityEngine.UI.Button>(label).onClick.Invoke();
            return game.Do("press " + label);
        }

        public static string Tap(Game game, int col, int row)
        {
            string point = game.Do($"cell {col} {row}");
            game.Do("mouse down " + point);
            return game.Do("mouse up " + point);
        }

        public static string Drag(Game game, int col, int row, int toCol, int toRow)
        {
            game.Do("mouse down " + game.Do($"cell {col} {row}"));
            string end = game.Do($"cell {toCol} {toRow}");
            game.Do("mouse drag " + end);
            return game.Do("mouse up " + end);
        }

        // The cells of the piece being played that the picture fills, top row first, as the answer.
        public static bool[,] Answer()
        {
            var gm = GameManager.Instance;
            var images = ImageInfoManager.Instance;
            var info = gm.imageKey == "ClueImg" ? images.howToImageInfo
                : images.normalImageInfoContainer.TryGetValue(gm.imageKey, out var normal) ? normal : images.bigImageInfoContainer[gm.imageKey];
            // The texture is cut into size-by-size pieces, gridByCellCount.x to a row, counted
            // from the top. With x = 3, size 10 and gridIndex 4, left = 10 and bottom = height -
            // 20. Texture y counts up from the bottom, so answer row 0 reads y = bottom + size -
            // 1.
            int size = info.size, left = gm.gridIndex % (int)info.gridByCellCount.x * size, bottom = info.height - (gm.gridIndex / (int)info.gridByCellCount.x + 1) * size;
            var answer = new bool[size, size];
            for (int row = 0; row < size; row++)
                for (int col = 0; col < size; col++)
                    answer[col, row] = info.sprite.texture.GetPixel(left + col, bottom + size - 1 - row).a > 0;
            return answer;
        }

        // Taps every cell of the answer not filled yet (but the last `leave` ones); returns the last view.
        public static string Solve(Game game, int leave = 0)
        {
            var answer = Answer();
            string view = game.View();
            var board = Board(view);
            var cells = Enumerable.Range(0, answer.GetLength(0) * answer.GetLength(1))
                .Select(i => (col: i % answer.GetLength(0), row: i / answer.GetLength(0)))
                .Where(c => answer[c.col, c.row] && board[c.row][c.col] != '#').ToList();
            // If leave is at least the cell count, nothing is tapped and the view from before is
            // returned.
            foreach (var (col, row) in cells.Take(cells.Count - leave)) view = Tap(game, col, row);
            return view;
        }

        // The board rows of the view, top row first (cells only).
        public static string[] Board(string view) =>
            view.Split('\n').SkipWhile(l => !l.StartsWith("  board ")).Skip(1).TakeWhile(l => !l.StartsWith("  col "))
                .Select(l => l.Trim().Split(' ')[0]).ToArray();
    }
}
