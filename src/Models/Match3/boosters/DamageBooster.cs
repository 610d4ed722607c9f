using System.Collections.Generic;
using System.Linq;
using Assets.Core.Extensions;

namespace Assets.Core.Models.Match3.boosters
{
    /// <summary>Hits every cell that GetCells gives with the node's damage.</summary>
    public class DamageBooster : BoosterMatch3
    {
        public DamageBooster(Match3Map map, string id, Dictionary<string, object> descrNode) : base(map, id, descrNode)
        {
            Damage = descrNode.GetInt("damage", 1);
        }

        public int Damage { get; private set; }

        protected override void ActivateBooster(List<int> cells)
        {
            foreach (var cell in GetCells(cells[0])) Map.HitCell(cell, Damage);
            // A use on a target goes on as a turn without a step; the opening damage (-1) comes
            // before the pieces exist.
            if (cells[0] >= 0) Map.GameMatch3NoStep();
        }

        protected virtual List<Match3Cell> GetCells(int cellId)
        {
            return new List<Match3Cell> {Map[cellId]};
        }

        public override List<Match3Cell> GetCellsForHilight(int cellId)
        {
            return GetCells(cellId);
        }
    }

    /// <summary>The opening damage of a pvp battle: every building.</summary>
    public class DamageAllBuildingsBooster : DamageBooster
    {
        public DamageAllBuildingsBooster(Match3Map map, string id, Dictionary<string, object> descrNode) : base(map, id, descrNode)
        {
        }

        protected override List<Match3Cell> GetCells(int cellId)
        {
            return Map.GetAllCells(Map.IsBuilding).ToList();
        }
    }
}
