/*
 * Keeps a table of high scores in memory and stores it as XML in Unity PlayerPrefs under a single
 * key. GetHighScores loads the list into a static cache the first time it is called. It seeds
 * placeholder entries when nothing is stored or loading throws, and later calls return the same
 * cached list. IsNewHighscore decides whether a score qualifies. AddHighScore depends on that
 * check having filled the cache before it trims, extends and saves the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BrickIt.Model;

namespace BrickIt.Controllers
{
    public static class HighscoreController
    {
        private const string HighscorePref = "Highscores";
        private static List<HighScore> _cachedHighScores;

        /// <summary>
        /// After the first load, the cached list comes back unchanged, so every caller shares one
        /// instance and any edit a caller makes changes the cache.
        /// </summary>
        public static List<HighScore> GetHighScores()
        {
            // Return cached high scores if available
            if (_cachedHighScores != null)
            {
                return _cachedHighScores;
            }

            _cachedHighScores = new List<HighScore>();

            try
            {
                // Try to get saved high scores
                var xmlString = UnityEngine.PlayerPrefs.GetString(HighscorePref, string.Empty);
      
                if (!string.IsNullOrEmpty(xmlString))
                {
                    System.Xml.Serialization.XmlSerializer xSer = new System.Xml.Serialization.XmlSerializer(_cachedHighScores.GetType());
                    // The empty list is replaced only if deserialization succeeds. When the stored
                    // XML is malformed, the exception leaves the empty list in place, and the
                    // catch block then fills it with defaults.
                    _cachedHighScores = (List<HighScore>)xSer.Deserialize(XmlReader.Create(new StringReader(xmlString)));
                }
                else if (_cachedHighScores.Count == 0)
                {
                    AddDefaultScores();
                    SaveHighScore(_cachedHighScores);
                }
            }
            catch (Exception)
            {
                if (_cachedHighScores.Count == 0)
                {
                    AddDefaultScores();
                    SaveHighScore(_cachedHighScores);
                }
            }

            // The stored order is whatever was saved, so the list is sorted highest first here.
            // OrderByDescending is stable, so tied scores keep their saved order.
            _cachedHighScores = _cachedHighScores.OrderByDescending(x => x.Score).ToList();
            return _cachedHighScores;
        }

        /// <summary>
        /// Adds eleven placeholder entries scored 7 down to 0, four of them at 0. A fresh table
        /// therefore already holds more than ten rows.
        /// </summary>
        private static void AddDefaultScores()
        {
            _cachedHighScores.Add(new HighScore(7, "     "));
            _cachedHighScores.Add(new HighScore(6, "** Welcome to Brick It ** "));
            _cachedHighScores.Add(new HighScore(5, "   Created by Nova Games "));
            _cachedHighScores.Add(new HighScore(4, "    "));
            _cachedHighScores.Add(new HighScore(3, "   We hope you will enjoy the game  "));
            _cachedHighScores.Add(new HighScore(2, "    "));
            _cachedHighScores.Add(new HighScore(1, "   "));
            _cachedHighScores.Add(new HighScore(0, "     "));
            _cachedHighScores.Add(new HighScore(0, "     "));
            _cachedHighScores.Add(new HighScore(0, "     "));
            _cachedHighScores.Add(new HighScore(0, "     "));
        }

        public static void SaveHighScore(List<HighScore> scores)
        {
            try
            {
                var xSer = new System.Xml.Serialization.XmlSerializer(scores.GetType());
                var xmlString = new StringWriter();
                xSer.Serialize(xmlString, scores);

                // Save writes PlayerPrefs to storage straight away. Any failure while serializing
                // or saving is swallowed, and the previously stored string stays as it was.
                UnityEngine.PlayerPrefs.SetString(HighscorePref, xmlString.ToString());
                UnityEngine.PlayerPrefs.Save();
            }
            catch { }
        }

        public static void AddHighScore(HighScore score)
        {
            // IsNewHighscore calls GetHighScores, which loads the cache before its Count is read
            // below.
            if (IsNewHighscore(score.Score))
            {
                // Only the single lowest entry is dropped per add, so a full table keeps its size.
                // For example, the eleven defaults plus a qualifying 5 lose one 0 and remain
                // eleven rows.
                if (_cachedHighScores.Count >= 10)
                {
                    _cachedHighScores = _cachedHighScores.OrderByDescending(x => x.Score).ToList();
                    _cachedHighScores.Remove(_cachedHighScores.Last());
                }

                _cachedHighScores.Add(score);
                // The list is saved before the final sort, so the stored order can be unsorted;
                // GetHighScores sorts it again on load.
                SaveHighScore(_cachedHighScores);
                _cachedHighScores = _cachedHighScores.OrderByDescending(x => x.Score).ToList();
            }
        }

        public static bool IsNewHighscore(float score)
        {
            var scores = GetHighScores();

            // A score qualifies if it is strictly above any stored score, or if fewer than ten are
            // stored. A tie with the lowest entry in a full table returns false.
            if (scores.Any(x => x.Score < score) || scores.Count < 10)
            {
                return true;
            }

            return false;
        }
    }
}
