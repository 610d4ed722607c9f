/*
 * Grants extra moves: Amount comes from "count" (default 5) and is passed to ContinueWithSteps
 * with false.
 */
using Assets.Core.Extensions;

namespace Assets.Core.Models.Match3.boosters
{
    internal class AddMovesBooster : BoosterMatch3
    {
        public int Amount { get; private set; }

        public AddMovesBooster(Match3Map map, string id, System.Collections.Generic.Dictionary<string, object> descrNode) : base(map, id, descrNode)
        {
            Amount = descrNode.GetInt("count", 5);
            // HinderSteps is set to 0 here, after the base constructor has run.
            HinderSteps = 0;
        }

        protected override void ActivateBooster(System.Collections.Generic.List<int> cells)
        {
            // Only the id "ui_free_add_moves" marks the free booster as used; any other id counts
            // as a paid use.
            if (Id == "ui_free_add_moves")
            {
                Map.IsUsedFreeBooster = true;
            }
            else
            {
                Map.CountUsedPayAddMovesBooster++;
            }
            Map.ContinueWithSteps(Amount, false);
        }

        /// <summary>
        /// No cells are highlighted for this booster.
        /// </summary>
        public override System.Collections.Generic.List<Match3Cell> GetCellsForHilight(int cellId)
        {
            return new System.Collections.Generic.List<Match3Cell>();
        }
    }
}
