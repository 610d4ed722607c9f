/*
 * Converts random simple cells into "lined" bonus elements, one for each remaining move in
 * Map.Steps. The chosen cells are removed from the candidate list as they are used. The direction
 * flag flips for each bonus, and each conversion is delayed 0.3 more than the previous one. Every
 * created bonus gets a "step" score record, and the same points are added to the map total before
 * GameMatch3NoStep runs.
 */
using System.Linq;
using Assets.Core.Extensions;
using Assets.Core.Models.Match3.elements;
using Assets.Core.Models.Match3.elements.behaviours.bonus;
using Assets.Core.Models.Match3View;
using Assets.Core.Models.Match3View.elements;

namespace Assets.Core.Models.Match3.boosters
{
    internal class AddFatalityElementsBooster : BoosterMatch3
    {
        public string ElementTitle;
        public int IngectionsCount = 1;
        private System.Collections.Generic.Dictionary<string, object> _param;
        public AddFatalityElementsBooster(Match3Map map, string id, System.Collections.Generic.Dictionary<string, object> descrNode)
            : base(map, id, descrNode)
        {
            // The bonus kind is fixed here; descrNode is not read.
            ElementTitle = "lined";
        }

        protected override void ActivateBooster(System.Collections.Generic.List<int> cells)
        {
            System.Collections.Generic.List<Match3Cell> targets = Map.GetAllCells(Map.IsSimple).ToList();
            // The loop also ends when the candidates run out: with 5 steps and 3 simple cells,
            // only 3 bonuses are made.
            int count = Map.Steps;
            // The flag starts random and is flipped before each use, so consecutive bonuses
            // alternate.
            bool dir = Map.SinRandom.FromRange(100, 0)>50;
            for (var i = 0; i < count && targets.Count > 0; i++)
            {
                Match3Cell targetCell = targets[Map.SinRandom.FromRange(targets.Count, 0)];
                if (targetCell.Element != null)
                {
                    targetCell.Element.StartTime = 0.25f + i*0.3f;
                }
                dir = !dir;
                // The targets were collected as simple cells, so the colour usually comes from the
                // existing element.
                var friendId = Map.IsSimple(targetCell) || (Map.IsBonus(targetCell) && !(targetCell.Element is Shifting))
                ? targetCell.Element.Description.FriendId
                : Map.ElementsGenerator.GetRandomSimple();

                ElementMatch3View elementView = Map.GameManager.References.Match3View.ElementsView[friendId];
                string bonusId = elementView.GetBonusId(ElementTitle, dir);
                targetCell.ClearElement(null, true, string.Empty, true);
                targetCell.StartTime = i*0.3f;
                ElementBase bonusElement = targetCell.SetElement(bonusId, true);
                int points = Map.GameManager.References.ScoresView.GetPoints("step");
                // The score colour is looked up by the first character of the new bonus's
                // FriendId.
                bonusElement.AddScore(ActionType.Create, new ScoreRecord
                {
                    Type = "step",
                    CellId = bonusElement.Cell.Id,
                    Color = Map.GameManager.References.ScoresView.GetColor(bonusElement.Description.FriendId[0].ToString()),
                    Points = points,
                    Shift = bonusElement.Center
                });
                Map.AddScore(points);
                // Removing the cell stops it from being picked twice.
                targets.Remove(targetCell);
            }
            Map.GameMatch3NoStep();
        }
    }
}
