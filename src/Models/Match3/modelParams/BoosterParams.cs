using Assets.Core.Models.Match3.boosters;

namespace Assets.Core.Models.Match3.modelParams
{
    public class BoosterParams
    {
        public bool IsVisual;
        public ActionType Type;
        public BoosterMatch3 BoosterMatch3;
        /// <summary>-1 starts the booster after everything recorded so far.</summary>
        public float StartTime = -1;
    }
}
