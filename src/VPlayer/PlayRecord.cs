using System.Collections.Generic;

namespace Assets.Core.VPlayer
{
    /// <summary>One game of a series: its steps, score (before and after the finale), result and damage.</summary>
    public class PlayRecord
    {
        public int Steps;
        public int Score;
        public int FinalScore;
        public bool Win;
        public int Damage;
        public int Seed;
        public int FuuuFactor;
        public readonly List<int> FirstExchange = new List<int>();
    }
}
