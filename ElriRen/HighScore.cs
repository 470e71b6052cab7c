/*
 * Keeps a static in-memory table of scores per series and level, and stores it in isolated
 * storage. Load replaces the table with the file's records. PutHighScore adds an entry for the
 * current series and level when it ranks within MAX_ENTRIES, then re-sorts and trims. Save
 * rewrites the whole file from the table. The query methods read the same static list, so
 * HighScores must be filled before they give results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.IsolatedStorage;
using System.IO;
using Microsoft.Xna.Framework;

namespace ElriRen
{
    public class HighScore
    {
        private const string filename = @"HighScoreMaze.dat";
        public const int MAX_ENTRIES = 8;
        public static List<HighScore> HighScores;
        public int Serie;
        public int Level;
        public TimeSpan gameTime;
        public int Score;
        public String Name;

        public HighScore(int pSerie, int pLevel, TimeSpan pgameTime, int pScore, String pName)
        {
            this.Serie = pSerie;
            this.Level = pLevel;
            this.gameTime = pgameTime;
            this.Score = pScore;
            this.Name = pName;
        }

        public static void Save()
        {
            // With no table loaded, nothing is deleted or written and the existing file is left as
            // it is.
            if (HighScores != null)
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    // The old file is removed before CreateFile, so the new file holds only the
                    // current list.
                    DeleteScores();
                    using (IsolatedStorageFileStream stream = storage.CreateFile(filename))
                    {
                        using (BinaryWriter writer = new BinaryWriter(stream))
                        {
                            foreach (HighScore hs in HighScores)
                            {
                                // Each entry is written as one length-prefixed BinaryWriter string
                                // in the form serie;level;score;time;name; with a trailing
                                // separator, for example 1;3;250;00:01:30;Bob;. Score comes before
                                // time here, unlike in the constructor.
                                string strGameScore = hs.Serie.ToString() + ";" + hs.Level.ToString() + ";" + hs.Score.ToString() + ";" + hs.gameTime.ToString() + ";" + hs.Name+";";
                                writer.Write(strGameScore);
                            }
                        }
                    }
                }
            }
        }

        public static void DeleteScores()
        {
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (storage.FileExists(filename))
                {
                    storage.DeleteFile(filename);
                }

            }
        }

        public static void Load()
        {
            // Always starts from a new list, so a missing file leaves an empty table rather than
            // null.
            if(HighScores != null)
            {
                HighScores.Clear();
                HighScores = null;
            }
            HighScores = new List<HighScore>();
            using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (storage.FileExists(filename))
                {

                    using (IsolatedStorageFileStream stream = storage.OpenFile(filename, FileMode.Open, FileAccess.Read))
                    {
                        using (BinaryReader reader = new BinaryReader(stream))
                        {
                            // Reads records until the end of the stream, one ReadString per record
                            // as Save wrote it.
                            while (reader.BaseStream.Position < reader.BaseStream.Length)
                            {
                                string strGameScore = reader.ReadString();
                                if (!string.IsNullOrEmpty(strGameScore))
                                {
                                    string[] arRes = strGameScore.Split(';');
                                    // Records with fewer than five fields are skipped.
                                    // "1;3;250;00:01:30;Bob;" splits into six parts, the last one
                                    // empty. A malformed number or time makes Convert or
                                    // TimeSpan.Parse throw out of Load.
                                    if (arRes.Length >= 5)
                                    {
                                        // Score is field 2 and time is field 3, as Save writes
                                        // them, while the constructor takes time before score.
                                        // The name is every field up to the trailing separator.
                                        HighScore hs = new HighScore( Convert.ToInt32(arRes[0]), Convert.ToInt32(arRes[1]), 
                                                                        TimeSpan.Parse(arRes[3]), Convert.ToInt32(arRes[2]),string.Join(";", arRes, 4, Math.Max(1, arRes.Length - 5)));
                                        HighScores.Add(hs);
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }

        private static void OrderGameScore()
        {
            // Sorts all series and levels together, highest score first. OrderByDescending is
            // stable, so a new entry stays after existing entries with an equal score.
            HighScores = HighScores.OrderByDescending(e => e.Score).ToList();
        }

        public static bool IsNewHighscores(int pSerie, int pLevel, int pScore, out int position)
        {
            int countResult = 0;
            try
            {
                // Counts entries in the same series and level that score at least pScore, so ties
                // rank the new score below them; with three such entries, position is 4. If
                // HighScores is null, the exception is rethrown to the caller.
                countResult = HighScores.Count(e => e.Serie ==pSerie && e.Level == pLevel && pScore <= e.Score);
                position = countResult + 1;
            }
            catch (Exception)
            {
                position = 999;
                throw;
            }
            // The score qualifies while fewer than MAX_ENTRIES entries beat or equal it: a count
            // of 7 gives true and a count of 8 gives false.
            return countResult < MAX_ENTRIES ? true : false;
        }

        public static List<HighScore> SearchScores(int pSerie, int pLevel)
        {
            List<HighScore> arrgs = null;

            try
            {
                // Any exception, such as one from a null table, is swallowed and null is returned.
                // Matches keep the list's current order.
                arrgs = HighScores.Where(e => e.Serie == pSerie && e.Level == pLevel).ToList();
            }
            catch (Exception)
            {
            }

            return arrgs;
        }
        public static HighScore SearchHighScore(int pSerie, int pLevel)
        {
            List<HighScore> arrgs = null;

            try
            {
                arrgs = HighScores.Where(e => e.Serie == pSerie && e.Level == pLevel).ToList();
            }
            catch (Exception)
            {
            }
            if (arrgs != null && arrgs.Count >= 1)
            {
                // The first match is the top score only when the list is in the order
                // OrderGameScore leaves; Load does not sort it.
                return arrgs[0];
            }
            return null;
        }

        /// <summary>
        /// Uses the current series and level from Global and changes only the in-memory table; Save
        /// must be called separately to write it to storage.
        /// </summary>
        public static void PutHighScore(string playerName, int score, TimeSpan ts)
        {
            int pos = 0;
            if (IsNewHighscores(Global.CurrentSeries, Global.CurrentLevel, score, out  pos))
            {
                try
                {
                    HighScore hs = new HighScore(Global.CurrentSeries, Global.CurrentLevel, ts, score, playerName);
                    HighScores.Add(hs);
                    OrderGameScore();
                    int count = HighScores.Count(e => e.Serie == Global.CurrentSeries && e.Level == Global.CurrentLevel);
                    // After sorting, the last entry for this series and level is its lowest score,
                    // so adding a ninth entry drops the weakest one.
                    if (count > MAX_ENTRIES)
                    {
                        HighScores.Remove(HighScores.Last(e => e.Serie == Global.CurrentSeries && e.Level == Global.CurrentLevel));
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }
    }
}
