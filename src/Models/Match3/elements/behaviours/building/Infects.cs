using System.Collections.Generic;
using System.Linq;
using Assets.Core.Models.Match3View.elements;

namespace Assets.Core.Models.Match3.elements.behaviours.building
{
    /// <summary>A blocker that spreads into a neighbouring piece at the end of a turn in which no infects was hit.</summary>
    public class Infects : BuildingElementBase
    {
        public static bool IsAvailable;

        public Infects(Match3Map map, ElementMatch3View description) : base(map, description)
        {
        }

        public static void ProcessInfections(Match3Map map, List<Match3Cell> infects)
        {
            if (infects.Any(cell => ((Infects) cell.Element).IsHit)) return;
            var targets = infects.SelectMany(cell => cell.GetCrossLinks().Values).Where(map.IsSimple).Distinct().ToList();
            if (targets.Count == 0) return;
            var target = targets[map.SinRandom.FromRange(targets.Count)];
            target.ClearElement(null, map.Visually, string.Empty, false);
            target.SetElement(infects[0].Element.Id, map.Visually).IsNew = false;
        }
    }
}
