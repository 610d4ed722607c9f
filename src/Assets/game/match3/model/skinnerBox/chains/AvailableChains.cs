/*
 * Builds candidate swap patterns around one board cell and filters them by the rules in
 * AvailableChain. Each AvailableChainType is mapped to a factory that creates the matching
 * AvailableChain subclass with the shared map and the given cell. The plural queries try every
 * registered type and keep the ones that pass. The single-type queries build one candidate and
 * return null when it fails. A new candidate is built on every call, so each result reflects the
 * map at the moment of the query.
 */
using System.Collections.Generic;
using Assets.Core.Models.Match3;
using Assets.Core.Models.Match3.skinnerBox.chains;

namespace Assets.game.match3.model.skinnerBox.chains
{
    public class AvailableChains
    {
        private readonly Match3Map _map;
        /// <summary>
        /// Public and mutable, so callers can add or replace entries; the query methods only see
        /// what is registered here when they run. Looking up an unregistered type throws
        /// KeyNotFoundException from the dictionary indexer.
        /// </summary>
        public Dictionary<AvailableChainType, System.Func<Match3Cell, AvailableChain>> AvailableChainDictionary =
            new Dictionary<AvailableChainType, System.Func<Match3Cell, AvailableChain>>();

        /// <summary>
        /// Registers one factory per pattern type. Every factory closes over _map, so all
        /// candidates produced by this instance read the same board.
        /// </summary>
        public AvailableChains(Match3Map map)
        {
            _map = map;
            AvailableChainDictionary[AvailableChainType.MidleHDown] = GetMidleHDown;
            AvailableChainDictionary[AvailableChainType.MidleHUp] = GetMidleHUp;
            AvailableChainDictionary[AvailableChainType.MidleVLeft] = GetMidleVLeft;
            AvailableChainDictionary[AvailableChainType.MidleVRight] = GetMidleVRight;
            AvailableChainDictionary[AvailableChainType.UpTwoLeft] = GetUpTwoLeft;
            AvailableChainDictionary[AvailableChainType.UpTwoRight] = GetUpTwoRight;
            AvailableChainDictionary[AvailableChainType.DownTwoRight] = GetDownTwoRight;
            AvailableChainDictionary[AvailableChainType.DownTwoLeft] = GetDownTwoLeft;
            AvailableChainDictionary[AvailableChainType.LeftTwoDown] = GetLeftTwoDown;
            AvailableChainDictionary[AvailableChainType.LeftTwoUp] = GetLeftTwoUp;
            AvailableChainDictionary[AvailableChainType.RightTwoDown] = GetRightTwoDown;
            AvailableChainDictionary[AvailableChainType.RightTwoUp] = GetRightTwoUp;
            AvailableChainDictionary[AvailableChainType.UpTwoDown] = GetUpTwoDown;
            AvailableChainDictionary[AvailableChainType.DownTwoUp] = GetDownTwoUp;
            AvailableChainDictionary[AvailableChainType.RightTwoLeft] = GetRightTwoLeft;
            AvailableChainDictionary[AvailableChainType.LeftTwoRight] = GetLeftTwoRight;
        }

        /// <summary>
        /// Runs every registered factory for the cell and keeps the candidates whose
        /// CheckCombination passes. The result is empty, never null, when nothing qualifies. Each
        /// check also stores Color on its own instance, so callers can read the matched colour from
        /// the returned items.
        /// </summary>
        public List<AvailableChain> GetAvailableCombinations(Match3Cell match3Cell)
        {
            var list = new List<AvailableChain>();
            foreach (KeyValuePair<AvailableChainType, System.Func<Match3Cell, AvailableChain>> keyValuePair in AvailableChainDictionary)
            {
                AvailableChain availableChain = keyValuePair.Value(match3Cell);
                if (availableChain.CheckCombination())
                {
                    list.Add(availableChain);
                }
            }
            return list;
        }

        /// <summary>
        /// Same test as GetAvailableCombinations, but for one type. It returns null rather than an
        /// empty result when the pattern fails.
        /// </summary>
        public AvailableChain GetAvailableCombination(Match3Cell match3Cell, AvailableChainType type)
        {
            var availableChain = AvailableChainDictionary[type](match3Cell);
            if (availableChain.CheckCombination())
            {
                return availableChain;
            }

            return null;
        }

        /// <summary>
        /// Works like GetAvailableCombinations but tests CheckChain instead. maxTime is passed
        /// through unchanged to every candidate, so all of them are measured against the same
        /// reference time.
        /// </summary>
        public List<AvailableChain> GetAvailableChains(Match3Cell match3Cell, float maxTime)
        {
            var list = new List<AvailableChain>();
            foreach (KeyValuePair<AvailableChainType, System.Func<Match3Cell, AvailableChain>> keyValuePair in AvailableChainDictionary)
            {
                AvailableChain availableChain = keyValuePair.Value(match3Cell);
                if (availableChain.CheckChain(maxTime))
                {
                    list.Add(availableChain);
                }
            }
            return list;
        }

        /// <summary>
        /// Single-type form of GetAvailableChains. It returns null when the chain check fails.
        /// </summary>
        public AvailableChain GetAvailableChain(Match3Cell match3Cell, AvailableChainType type, float maxTime)
        {
            var availableChain = AvailableChainDictionary[type](match3Cell);
            if (availableChain.CheckChain(maxTime))
            {
                return availableChain;
            }

            return null;
        }

        /// <summary>
        /// Each factory only constructs. The subclass constructor runs Init, so cell lists are
        /// gathered from the map at creation time.
        /// </summary>
        private AvailableChain GetMidleHDown(Match3Cell match3Cell)
        {
            return new MidleHDown(_map, match3Cell);
        }

        private AvailableChain GetMidleHUp(Match3Cell match3Cell)
        {
            return new MidleHUp(_map, match3Cell);
        }

        private AvailableChain GetMidleVLeft(Match3Cell match3Cell)
        {
            return new MidleVLeft(_map, match3Cell);
        }

        private AvailableChain GetMidleVRight(Match3Cell match3Cell)
        {
            return new MidleVRight(_map, match3Cell);
        }

        private AvailableChain GetUpTwoLeft(Match3Cell match3Cell)
        {
            return new UpTwoLeft(_map, match3Cell);
        }

        private AvailableChain GetUpTwoRight(Match3Cell match3Cell)
        {
            return new UpTwoRight(_map, match3Cell);
        }

        private AvailableChain GetDownTwoRight(Match3Cell match3Cell)
        {
            return new DownTwoRight(_map, match3Cell);
        }

        private AvailableChain GetDownTwoLeft(Match3Cell match3Cell)
        {
            return new DownTwoLeft(_map, match3Cell);
        }

        private AvailableChain GetLeftTwoDown(Match3Cell match3Cell)
        {
            return new LeftTwoDown(_map, match3Cell);
        }

        private AvailableChain GetLeftTwoUp(Match3Cell match3Cell)
        {
            return new LeftTwoUp(_map, match3Cell);
        }

        private AvailableChain GetRightTwoDown(Match3Cell match3Cell)
        {
            return new RightTwoDown(_map, match3Cell);
        }

        private AvailableChain GetRightTwoUp(Match3Cell match3Cell)
        {
            return new RightTwoUp(_map, match3Cell);
        }

        private AvailableChain GetUpTwoDown(Match3Cell match3Cell)
        {
            return new UpTwoDown(_map, match3Cell);
        }

        private AvailableChain GetDownTwoUp(Match3Cell match3Cell)
        {
            return new DownTwoUp(_map, match3Cell);
        }

        private AvailableChain GetRightTwoLeft(Match3Cell match3Cell)
        {
            return new RightTwoLeft(_map, match3Cell);
        }

        private AvailableChain GetLeftTwoRight(Match3Cell match3Cell)
        {
            return new LeftTwoRight(_map, match3Cell);
        }
    }
}
