/*
 * Holds sound and music settings and progress as plain public fields. Separate pairs of lists
 * store completed level numbers and high scores for the default, physics and master variants. The
 * round records start at -1 until they are set.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace xnaTemplate
{
    public class Config
    {
        public bool SoundEnabled = true;
        public bool MusicEnabled = true;

        public List<int> Completed = new List<int>() ;
        public List<Int64> HighScores = new List<Int64>() ;

        public List<int> PhysicsCompleted = new List<int>();
        public List<Int64> PhysicsHighScores = new List<Int64>();


        public List<int> MasterCompleted = new List<int>();
        public List<Int64> MasterHighScores = new List<Int64>();

        public Int64 RoundHighScore = -1;
        public Int64 RoundBestRound = -1;
    }
}
