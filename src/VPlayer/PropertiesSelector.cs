using System;
using System.Collections.Generic;
using Assets.Core.Models.Match3;

namespace Assets.Core.VPlayer
{
    /// <summary>
    /// The strategies' properties by id: link properties test a link of a cell of a move; chain
    /// properties change the weights of all the moves.
    /// </summary>
    public class PropertiesSelector
    {
        public readonly Dictionary<string, Func<Dictionary<string, object>, bool>> LinckProperties =
            new Dictionary<string, Func<Dictionary<string, object>, bool>>();

        public readonly Dictionary<string, Action<Match3Map, List<ChainAvailable>, int>> ChainsProperties =
            new Dictionary<string, Action<Match3Map, List<ChainAvailable>, int>>();

        public PropertiesSelector()
        {
            ChainsProperties.Add("random", Random);
        }

        /// <summary>Adds to each move a draw below the weight.</summary>
        private static void Random(Match3Map map, List<ChainAvailable> variants, int weight)
        {
            foreach (var variant in variants) variant.Weight += map.SinRandom.FromRange(weight);
        }
    }
}
