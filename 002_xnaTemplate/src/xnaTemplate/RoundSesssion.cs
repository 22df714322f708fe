/*
 * Holds one round's score, power-up flags and remaining times, the countdown, and free-play board,
 * round, advanced flag and kill count; FreePlayBoard starts at -1.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace xnaTemplate
{
    public class RoundSesssion
    {
        public long Score;
        public bool PowerUpSpread, PowerUpFast;
        public TimeSpan time_remaining = new TimeSpan();
        public TimeSpan FastRemaining = new TimeSpan();
        public TimeSpan SpreadRemaining = new TimeSpan();
        public int SecondsRemaining;
        public int FreePlayBoard = -1;
        public int FreePlayRound;
        public bool FreePlayAdvanced;
        public int FreePlayKills;
    }
}
