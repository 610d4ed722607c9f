/*
 * Holds one entry of the animation record as plain public fields. Fields left unset stay zero,
 * null or false. Match3Controller.ShowRecord reads Type, StartTime, Element and Damage, sorting
 * entries by StartTime.
 */
using System.Collections.Generic;
using Assets.Core.Models.Match3.boosters;
using Assets.Core.Models.Match3.elements;
using Assets.Core.Models.Match3.elements.InteractionVariants;

namespace Assets.Core.Models.Match3
{
    /// <summary>One step of the animation record: what happens, to what, when and for how long.</summary>
    public class ActionRecord
    {
        public ActionType Type;
        public ActionType TypeForCells;
        public ActionType ActionEffect;
        /// <summary>
        /// When entries are shown they are sorted by this value, and equal values keep their record
        /// order.
        /// </summary>
        public float StartTime;
        public float Duration;
        public ElementBase Element;
        public EffectBase ElementEffect;
        public BoosterMatch3 Booster;
        public InteractionBase Interaction;
        public int CellId;
        public List<int> Cells;
        public int MoveFromId;
        public int MoveToId;
        public LinkDirection LinkDirection;
        public bool FromCreater;
        public bool SpecialMove;
        public int Damage;
        public int CritDamage;
        public bool HideFx;
        public string AnimationEffect;
    }
}
