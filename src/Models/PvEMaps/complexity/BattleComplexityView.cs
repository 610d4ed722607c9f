/*
 * Reads the numbers that steer how new pieces are generated. A missing colour count falls back to
 * 5; the other three values use GetInt with no explicit default.
 */
using System.Collections.Generic;
using Assets.Core.Extensions;

namespace Assets.Core.Models.PvEMaps.complexity
{
    /// <summary>How the skinner box steers new pieces: chances are in percent.</summary>
    public class BattleComplexityView
    {
        public readonly int Colors;
        public readonly int CombinationChance;
        public readonly int ChainChance;
        public readonly int MaxChains;

        public BattleComplexityView(Dictionary<string, object> node)
        {
            Colors = node.GetInt("colors", 5);
            CombinationChance = node.GetInt("combination_chance");
            ChainChance = node.GetInt("chain_chance");
            MaxChains = node.GetInt("max_chains");
        }
    }
}
