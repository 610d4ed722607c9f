using System.Collections.Generic;
using Assets.Core.Extensions;
using Assets.Core.Models.Match3.modelParams;

namespace Assets.Core.Models.Match3.boosters
{
    /// <summary>
    /// A booster of the boosters repository, acting on a map. HinderSteps is how many steps a
    /// running booster stays on.
    /// </summary>
    public abstract class BoosterMatch3
    {
        public int HinderSteps;
        public bool IgnoreSpecialCycle;

        protected BoosterMatch3(Match3Map map, string id, Dictionary<string, object> descrNode)
        {
            Map = map;
            Id = id;
            HinderSteps = descrNode.GetInt("hinder_steps", 1);
        }

        public Match3Map Map { get; private set; }

        public string Id { get; private set; }

        /// <summary>Records the booster and runs it on the cells, when they qualify.</summary>
        public void Activate(List<int> cells)
        {
            if (!CheckActivate(cells)) return;
            Map.Record.RecordBooster(new BoosterParams {IsVisual = Map.Visually, Type = ActionType.Booster, BoosterMatch3 = this});
            ActivateBooster(cells);
        }

        protected abstract void ActivateBooster(List<int> cells);

        public virtual bool CheckActivate(List<int> cells)
        {
            return true;
        }

        public virtual List<int> GetTargetCells()
        {
            return new List<int>();
        }

        public virtual List<Match3Cell> GetCellsForHilight(int cellId)
        {
            return new List<Match3Cell> {Map[cellId]};
        }

        public virtual string GetColorBackground(int cellId)
        {
            return string.Empty;
        }

        public virtual void ProcessIteration()
        {
        }

        public virtual void ProcessStep()
        {
        }
    }
}
