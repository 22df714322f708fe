/*
 * Stores high scores and throw counts per level in parallel lists: the entry at position i of
 * Scores or ThrowCount belongs to the level number at position i of Indexes or ThrowIndexes.
 * Lookups find a level with IndexOf. Setters overwrite an existing entry or append a new pair, and
 * deletes remove both halves together. The paired lists keep the same length only if they are
 * changed through these methods.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO.IsolatedStorage;
using System.IO;

namespace xnaTemplate
{
    public class CustomScores
    {
        public string Path = "";
        public List<Int32> Indexes = new List<Int32>();
        public List<Int64> Scores = new List<Int64>();

        public List<Int32> ThrowIndexes = new List<Int32>();
        public List<Int32> ThrowCount = new List<Int32>();



        /// <summary>
        /// Returns -1 when the level has no entry. Example: Indexes {3,7} and Scores {500,900} give
        /// 900 for level 7 and -1 for level 5.
        /// </summary>
        public Int64 HighScore(int level_idx)
        {
            Int64 to_return = -1;
            int found_index = Indexes.IndexOf(level_idx);
            if (found_index > -1)
            {
                to_return = Scores[found_index];
            }
            
            return to_return;
        }

        /// <summary>
        /// Overwrites without comparing to the stored score, so the caller must decide whether the
        /// new score is higher.
        /// </summary>
        public void SetHighScore(int level_idx, Int64 score)
        {
            int found_index = Indexes.IndexOf(level_idx);
            if (found_index > -1)
            {
                Scores[found_index] = score;
                return;
            }

            Indexes.Add(level_idx);
            Scores.Add(score);
        }


        public void DeleteScoreEntry(int level_idx)
        {
            int found_index = Indexes.IndexOf(level_idx);
            if (found_index > -1)
            {
                Indexes.RemoveAt(found_index);
                Scores.RemoveAt(found_index);
            }
        }


        /// <summary>
        /// Works like HighScore but on the throw lists, and also returns -1 when the level is
        /// missing.
        /// </summary>
        public Int32 ThrowsUsed(int level_idx)
        {
            Int32 to_return = -1;
            int found_index = ThrowIndexes .IndexOf(level_idx);
            if (found_index > -1)
            {
                to_return = ThrowCount[found_index];
            }

            return to_return;
        }

        public void SetThrows(int level_idx, Int32 throws)
        {
            int found_index = ThrowIndexes.IndexOf(level_idx);
            if (found_index > -1)
            {
                ThrowCount[found_index] = throws;
                return;
            }

            ThrowIndexes.Add(level_idx);
            ThrowCount.Add(throws);
        }


        public void DeleteThrowEntry(int level_idx)
        {
            int found_index = ThrowIndexes.IndexOf(level_idx);
            if (found_index > -1)
            {
                ThrowIndexes.RemoveAt(found_index);
                ThrowCount.RemoveAt(found_index);
            }
        }
    }
}
