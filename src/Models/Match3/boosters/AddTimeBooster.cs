/*
 * Grants extra time: Amount comes from "count" (default 15) and is passed to ContinueWithSteps
 * with true.
 */
using Assets.Core.Extensions;

namespace Assets.Core.Models.Match3.boosters
{
    internal class AddTimeBooster : BoosterMatch3
    {
        public int Amount { get; private set; }

        public AddTimeBooster(Match3Map map, string id, System.Collections.Generic.Dictionary<string, object> descrNode) : base(map, id, descrNode)
        {
            Amount = descrNode.GetInt("count", 15);
        }

        protected override void ActivateBooster(System.Collections.Generic.List<int> cells)
        {
            // Only "ui_free_add_time" counts as free. Every other id increments
            // CountUsedPayAddMovesBooster, the same counter the moves booster uses.
            if (Id == "ui_free_add_time")
            {
                Map.IsUsedFreeBooster = true;
            }
            else
            {
                Map.CountUsedPayAddMovesBooster++;
            }
            Map.ContinueWithSteps(Amount, true);
        }
    }
}
