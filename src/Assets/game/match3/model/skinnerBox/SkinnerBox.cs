using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Core.Models.Match3;
using Assets.Core.Models.Match3.elements.behaviours.simple;
using Assets.Core.Models.Match3.skinnerBox.chains;
using Assets.Core.Models.PvEMaps.complexity;
using Assets.game.match3.model.skinnerBox.chains;

namespace Assets.game.match3.model.skinnerBox
{
    /// <summary>
    /// Steers new pieces by the battle's complexity: it sets the colours in play, and gives a new
    /// piece, by the complexity's chances, the colour that lets a chain fall or makes a move for the
    /// player; otherwise the piece keeps the generator's colour.
    /// </summary>
    public class SkinnerBox
    {
        private readonly Match3Map _map;
        private readonly ElementsGenerator _generator;
        private readonly BattleComplexityView _complexity;
        private readonly AvailableChains _availableChains;
        private int _chains;

        public SkinnerBox(Match3Map map, ElementsGenerator generator, BattleComplexityView complexity)
        {
            _map = map;
            _generator = generator;
            _complexity = complexity;
            _availableChains = new AvailableChains(map);
        }

        public void SetColors()
        {
            _generator.SetColors(_complexity.Colors);
        }

        /// <summary>A new step: no chain has fallen in it yet.</summary>
        public void IncStep()
        {
            _chains = 0;
        }

        /// <summary>A new cascade iteration, after chains chains in this turn.</summary>
        public void IncIteration(int chains)
        {
            _chains = chains;
        }

        /// <summary>Decides the colour of each new, unmodified piece; doIteration true means nothing fell.</summary>
        public void Process(bool doIteration)
        {
            if (doIteration) return;
            var maxTime = _map.MaxTime();
            foreach (var cell in _map.GetAllCells(cell => !cell.IsEmpty && cell.Element.IsNew && !cell.IsModified).ToList())
            {
                if (cell.IsModified) continue;
                var roll = _map.SinRandom.FromRange(100);
                if (roll < _complexity.ChainChance)
                {
                    // A steered chain counts at once, so one pass stays within the turn's cap.
                    if (_chains < _complexity.MaxChains &&
                        Steer(cell, around => _availableChains.GetAvailableChains(around, maxTime), chain => chain.CellsChain, chain => chain.ColorChain, true))
                        _chains++;
                }
                else if (roll < _complexity.ChainChance + _complexity.CombinationChance)
                    Steer(cell, _availableChains.GetAvailableCombinations, chain => chain.CellsCombination, chain => chain.Color, false);
                cell.IsModified = true;
            }
        }

        /// <summary>
        /// Gives the new pieces of the first pattern near the cell that holds it the pattern's colour.
        /// Without makesLine a pattern whose colouring would line up at once is skipped: a combination
        /// only sets up a move. True when a pattern was coloured.
        /// </summary>
        private bool Steer(Match3Cell cell, Func<Match3Cell, List<AvailableChain>> find,
            Func<AvailableChain, List<Match3Cell>> cellsOf, Func<AvailableChain, string> colorOf, bool makesLine)
        {
            var around = _map.GetAllCells(other => Math.Abs(other.Row - cell.Row) <= 2 && Math.Abs(other.Col - cell.Col) <= 2);
            foreach (var chain in around.SelectMany(find))
            {
                var color = colorOf(chain);
                if (!cellsOf(chain).Contains(cell) || string.IsNullOrEmpty(color)) continue;
                var wilds = cellsOf(chain).Where(other => other.Element is Simple && other.Element.IsNew && !other.IsModified).ToList();
                var views = wilds.Select(wild => wild.Element.Description).ToList();
                foreach (var wild in wilds) wild.Element.Description = _map.GameManager.References.Match3View.ElementsView[color];
                if (!makesLine && _map.InLine(wilds))
                {
                    for (var i = 0; i < wilds.Count; i++) wilds[i].Element.Description = views[i];
                    continue;
                }
                foreach (var wild in wilds) wild.IsModified = true;
                return true;
            }
            return false;
        }
    }
}
