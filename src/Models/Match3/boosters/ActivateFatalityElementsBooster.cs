/*
 * Activates the first bonus cell GetAllCells finds, both when the booster fires (before the base
 * handling) and on every iteration. ProcessStep and SetState do nothing, and IgnoreSpecialCycle is
 * set on construction.
 */
using System.Linq;

namespace Assets.Core.Models.Match3.boosters 
{ 
	class ActivateFatalityElementsBooster : StateOnCooldownBooster 
	{
		public ActivateFatalityElementsBooster(Match3Map map, string id, System.Collections.Generic.Dictionary<string, object> descrNode) : base(map, id, descrNode)
        {
            IgnoreSpecialCycle = true;
        }

		protected override void ActivateBooster(System.Collections.Generic.List<int> cells)
		{
			var bonuses = Map.GetAllCells(Map.IsBonus).ToList();
			if (bonuses.Count > 0) bonuses[0].ActivateElement();
			base.ActivateBooster(cells);
		}

		public override void ProcessIteration()
		{
			var bonuses = Map.GetAllCells(Map.IsBonus).ToList();
			if (bonuses.Count > 0) bonuses[0].ActivateElement();
		}

		public override void ProcessStep()
		{
		}

		protected override void SetState(bool state) {
		
		}
	}
}
