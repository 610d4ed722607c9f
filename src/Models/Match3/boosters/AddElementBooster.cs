/*
 * Turns one board cell into a bonus element. GetTargetCells proposes the non-empty, destroyable,
 * non-building cell nearest the board centre, and CheckActivate accepts that kind of cell or an
 * empty one. ActivateBooster clears the first chosen cell and puts in a bonus of the cell's
 * colour, or of a random simple colour, with a randomly chosen flag. It then runs GameMatch3NoStep
 * on the map.
 */
using System.Linq;
using Assets.Core.Extensions;
using Assets.Core.Models.Match3.elements.behaviours.bonus;
using Assets.Core.Models.Match3View.elements;
using UnityEngine;

namespace Assets.Core.Models.Match3.boosters
{
    internal class AddElementBooster : BoosterMatch3
    {
        public string ElementTitle;
        public int IngectionsCount = 1;
        private readonly System.Collections.Generic.Dictionary<string, object> _param;
        public AddElementBooster(Match3Map map, string id, System.Collections.Generic.Dictionary<string, object> descrNode) : base(map, id, descrNode)
        {
            // The "element" entry, empty by default, is the bonus kind that GetBonusId receives.
            ElementTitle = descrNode.GetString("element", string.Empty);
            _param = new System.Collections.Generic.Dictionary<string, object>
            {
                {"friendId", "0"},
                {"color", "blue"},
                {"direction", "v"},
                {"create_direction", "v"}
            };
            
        }

        /// <summary>
        /// The cellId argument is ignored, so every cell gets the same background.
        /// </summary>
        public override string GetColorBackground(int cellId)
        {
            return "grey";
        }

        protected override void ActivateBooster(System.Collections.Generic.List<int> cells)
        {
            Match3Cell targetCell = Map[cells[0]];
            // The colour is kept from a simple element or from a bonus that is not Shifting; every
            // other case gets a random simple id from the generator.
            var friendId = Map.IsSimple(targetCell) || (Map.IsBonus(targetCell) && !(targetCell.Element is Shifting))
                ? targetCell.Element.Description.FriendId
                : Map.ElementsGenerator.GetRandomSimple();
            ElementMatch3View elementView = Map.GameManager.References.Match3View.ElementsView[friendId];
            // The second argument is true only when the random roll from FromRange(100, 0) is
            // above 50.
            string bonusId = elementView.GetBonusId(ElementTitle, Map.SinRandom.FromRange(100, 0) > 50);

            // The outgoing element gets a start time of 0.25 before it is cleared. The cell's own
            // StartTime is then reset to 0 for the new bonus.
            if (targetCell.Element != null)
            {
                targetCell.Element.StartTime = 0.25f;
            }
            targetCell.ClearElement(null, true, string.Empty, false);
            targetCell.StartTime = 0f;
            targetCell.SetElement(bonusId, true);
            Map.GameMatch3NoStep();
        }

        public override bool CheckActivate(System.Collections.Generic.List<int> cells)
        {
            // && binds tighter than ||, so the check passes for a non-building destroyable cell or
            // for an empty cell. A null or empty list fails, and only cells[0] is checked.
            return cells != null && cells.Count > 0 && (!Map.IsAnyBuilding(Map[cells[0]]) && Map[cells[0]].IsDestroyable() || Map[cells[0]].IsEmpty);
        }

        public override System.Collections.Generic.List<int> GetTargetCells()
        {
            var targets = new System.Collections.Generic.List<Match3Cell>();
            // The candidates must be non-empty, destroyable and not part of any building.
            System.Collections.Generic.List<Match3Cell> cells = Map.GetAllCells(Map.NotEmpty).ToList();
            foreach (Match3Cell cell in cells)
            {
                if (!Map.IsAnyBuilding(Map[cell.Id]) && Map[cell.Id].IsDestroyable())
                {
                    targets.Add(cell);
                }
            }
            int targetId = -1;
            float dist = 9999f;
            // Columns are compared with x and rows with y; on an 8 by 8 board the centre is (4,
            // 4), so the cell at column 3, row 4 is 1.0 away.
            var centerPos = new Vector2(Match3Map.Width/2f, Match3Map.Height/2f);
            foreach (Match3Cell target in targets)
            {
                var cellPos = new Vector2(target.Col, target.Row);
                float deltaDist = (centerPos - cellPos).magnitude;
                // With a strict < comparison, the first equally distant cell in GetAllCells order
                // wins a tie.
                if (deltaDist < dist)
                {
                    dist = deltaDist;
                    targetId = target.Id;
                }
            }
            if (targetId != -1)
            {
                return new System.Collections.Generic.List<int> {targetId};
            }
            // An empty list means no cell qualified.
            return new System.Collections.Generic.List<int>();
        }
    }
}
