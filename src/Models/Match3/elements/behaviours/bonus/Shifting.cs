/*
 * Widens the line bonus to a cross. The inherited Fire hits every cell that shares this bonus's
 * row or column, except its own cell.
 */
using System.Collections.Generic;
using Assets.Core.Models.Match3View.elements;

namespace Assets.Core.Models.Match3.elements.behaviours.bonus
{
    /// <summary>A bonus that hits its row and its column.</summary>
    public class Shifting : BonusElementBase
    {
        public Shifting(Match3Map map, ElementMatch3View description) : base(map, description)
        {
        }

        protected override IEnumerable<Match3Cell> GetLine()
        {
            // The cell is read into a local, so the filter compares against one fixed row and
            // column.
            var cell = Cell;
            return Map.GetAllCells(other => other.Row == cell.Row || other.Col == cell.Col);
        }
    }
}
