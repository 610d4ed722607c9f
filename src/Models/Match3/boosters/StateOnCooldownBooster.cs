using System.Collections.Generic;

namespace Assets.Core.Models.Match3.boosters
{
    /// <summary>
    /// A booster that, once activated, runs on the map: it is on for HinderSteps steps, and the map
    /// clears it once it is off.
    /// </summary>
    public abstract class StateOnCooldownBooster : BoosterMatch3
    {
        private int _cooldown;

        protected StateOnCooldownBooster(Match3Map map, string id, Dictionary<string, object> descrNode) : base(map, id, descrNode)
        {
        }

        public bool State { get; private set; }

        protected override void ActivateBooster(List<int> cells)
        {
            Run();
        }

        protected void Run()
        {
            _cooldown = HinderSteps;
            Map.AddBooster(this);
            SetState(true);
        }

        protected virtual void SetState(bool state)
        {
            State = state;
        }

        public override void ProcessStep()
        {
            if (--_cooldown <= 0) SetState(false);
        }
    }
}
