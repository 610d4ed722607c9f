using System.Collections.Generic;
using System.Linq;
using Assets.Core.Models.Match3View.elements;

namespace Assets.Core.Models.Match3.elements.behaviours.bonus
{
    /// <summary>A line bonus: a piece of its colour that, when it goes, hits every other cell of its row ("h") or column ("v").</summary>
    public class BonusElementBase : ElementBase
    {
        public BonusElementBase(Match3Map map, ElementMatch3View description) : base(map, description)
        {
        }

        protected virtual IEnumerable<Match3Cell> GetLine()
        {
            var cell = Cell;
            return Map.GetAllCells(other => Description.Direction == "h" ? other.Row == cell.Row : other.Col == cell.Col);
        }

        internal void Fire()
        {
            foreach (var cell in GetLine().Where(other => other != Cell).ToList()) Map.HitCell(cell, Map.GlobalDamageModifer);
        }
    }
}
