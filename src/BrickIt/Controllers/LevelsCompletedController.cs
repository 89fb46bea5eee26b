/*
 * Keeps win counts per level and difficulty. They load lazily from the XML string stored in
 * PlayerPrefs under "LevelsCompleted" on first access of CompletedLevels, and are written back
 * after every change. Each query and update reads the current difficulty from the "GameDifficulty"
 * preference (1 when unset) and finds the record matching both level and difficulty. A level
 * counts as completed once its record holds at least three wins.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BrickIt.Model;
using UnityEngine;

namespace BrickIt.Controllers
{
    internal static class LevelsCompletedController
    {
        private static List<CompletedLevels> _completedLevels;

        /// <summary>
        /// The first access loads from PlayerPrefs; later accesses return the same cached list, so
        /// changes made through it are what SaveLevels writes.
        /// </summary>
        public static List<CompletedLevels> CompletedLevels
        {
            get
            {
                if (_completedLevels == null)
                {
                    LoadLevels();
                }
                return _completedLevels;
            }
        }

        /// <summary>
        /// Replaces the cached list and persists it. The methods below pass the cached list itself,
        /// so for them the assignment leaves it unchanged.
        /// </summary>
        public static void SaveCompletedLevels(List<CompletedLevels> completedLevels)
        {
            _completedLevels = completedLevels;
            SaveLevels();
        }

        public static bool IsLevelCompleted(int level)
        {
            var difficulty = (GameDifficulty) PlayerPrefs.GetInt("GameDifficulty", 1);
            var completedLevel = CompletedLevels.FirstOrDefault(x => x.Level == level && x.GameDifficulty == difficulty);
            if (completedLevel != null)
            {
                return (completedLevel.Wins >= 3);
            }
            return false;
        }

        public static int WinLeftUntilCompleted(int level)
        {
            var difficulty = (GameDifficulty)PlayerPrefs.GetInt("GameDifficulty", 1);
            var completedLevel = CompletedLevels.FirstOrDefault(x => x.Level == level && x.GameDifficulty == difficulty);
            if (completedLevel != null)
            {
                // Goes negative once wins pass three, since SetCompleted keeps counting; five wins
                // gives -2.
                return 3 - completedLevel.Wins;
            }
            return 3;
        }

        private static void LoadLevels()
        {
            // The empty list is set before parsing, so a missing key, an empty string or XML that
            // fails to deserialize leaves an empty list, and any exception is swallowed.
            _completedLevels = new List<CompletedLevels>();

            try
            {
                var levelsXml = PlayerPrefs.GetString("LevelsCompleted");
                if (!string.IsNullOrEmpty(levelsXml))
                {
                    var serializer = new XmlSerializer(_completedLevels.GetType());
                    _completedLevels = (List<CompletedLevels>)serializer.Deserialize(new StringReader(levelsXml));
                }
            }
            catch
            {
            }
        }

        private static void SaveLevels()
        {
            // Any exception during serialization or saving is caught and ignored.
            try
            {
                var serializer = new XmlSerializer(CompletedLevels.GetType());
                var sw = new StringWriter();
                serializer.Serialize(sw, CompletedLevels);
                PlayerPrefs.SetString("LevelsCompleted", sw.ToString());
                PlayerPrefs.Save();
            }
            catch
            {
            }
        }

        public static void ForceLevelComplete(int level)
        {
            var difficulty = (GameDifficulty)PlayerPrefs.GetInt("GameDifficulty", 1);
            var completedLevel = CompletedLevels.FirstOrDefault(x => x.Level == level && x.GameDifficulty == difficulty);
            if (completedLevel != null)
            {
                // Raises the wins to three but keeps a higher count.
                if (completedLevel.Wins < 3)
                {
                    completedLevel.Wins = 3;
                }
            }
            else
            {
                CompletedLevels.Add(new CompletedLevels(level, 3, difficulty));
            }
            SaveCompletedLevels(CompletedLevels);
        }

        public static void SetCompleted(int level)
        {
            var difficulty = (GameDifficulty)PlayerPrefs.GetInt("GameDifficulty", 1);
            var completedLevel = CompletedLevels.FirstOrDefault(x => x.Level == level && x.GameDifficulty == difficulty);
            if (completedLevel != null)
            {
                // Wins keep increasing past three, with no cap.
                completedLevel.Wins++;
            }
            else
            {
                CompletedLevels.Add(new CompletedLevels(level, 1, difficulty));
            }
            SaveCompletedLevels(CompletedLevels);
        }

        public static void SetNextLevelShow(int level)
        {
            var difficulty = (GameDifficulty)PlayerPrefs.GetInt("GameDifficulty", 1);
            var completedLevel = CompletedLevels.FirstOrDefault(x => x.Level == level && x.GameDifficulty == difficulty);
            // Adds a zero-win record only when none exists, so an existing count is kept; the list
            // is saved either way.
            if (completedLevel == null)
            {
                CompletedLevels.Add(new CompletedLevels(level, 0, difficulty));
            }
            SaveCompletedLevels(CompletedLevels);
        }
    }
}
