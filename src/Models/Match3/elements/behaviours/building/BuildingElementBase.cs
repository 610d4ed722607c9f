using Assets.Core.Models.Match3.modelParams;
using Assets.Core.Models.Match3View.elements;

namespace Assets.Core.Models.Match3.elements.behaviours.building
{
    /// <summary>An element with hit points (tower, fence, chest): hits take them away, and it goes at none.</summary>
    public class BuildingElementBase : ElementBase
    {
        /// <summary>Hit in this turn.</summary>
        public bool IsHit;

        public BuildingElementBase(Match3Map map, ElementMatch3View description) : base(map, description)
        {
            Hp = description.Hp;
        }

        public int Hp { get; private set; }

        public void SetHp(int hp)
        {
            Hp = hp;
        }

        internal void Damage(int damage)
        {
            IsHit = true;
            Map.Record.RecordAction(new ElementTargetParams(this, ActionType.GetDamage) {Damage = damage});
            Hp -= damage;
            if (Hp <= 0) Cell.ClearElement(null, Map.Visually, string.Empty, false);
        }
    }
}
