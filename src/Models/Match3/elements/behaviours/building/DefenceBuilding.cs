using Assets.Core.Models.Match3View.elements;

namespace Assets.Core.Models.Match3.elements.behaviours.building
{
    /// <summary>
    /// A building that heals: its cooldown counts down each turn (a hit starts it again); at zero it
    /// prepares, and at the next turn's end it restores one hit point.
    /// </summary>
    public class DefenceBuilding : BuildingElementBase
    {
        private int _cooldown;

        public DefenceBuilding(Match3Map map, ElementMatch3View description) : base(map, description)
        {
            _cooldown = description.Cooldown;
        }

        public bool IsPrepared { get; private set; }

        public bool CanPrepare
        {
            get { return !IsPrepared && _cooldown <= 0; }
        }

        public override void IterationProcessCooldown()
        {
            if (!IsHit) return;
            _cooldown = Description.Cooldown;
            IsPrepared = false;
        }

        public override void ProcessPrepare()
        {
            IsPrepared = true;
            Map.Record.RecordPreparing(this);
        }

        internal void ProcessCooldown()
        {
            if (!IsPrepared)
            {
                if (_cooldown > 0) _cooldown--;
                return;
            }
            if (Hp < Description.Hp) SetHp(Hp + 1);
            IsPrepared = false;
            _cooldown = Description.Cooldown;
        }
    }
}
