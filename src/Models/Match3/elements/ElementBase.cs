using System.Collections.Generic;
using Assets.Core.Models.Match3.elements.InteractionVariants;
using Assets.Core.Models.Match3.modelParams;
using Assets.Core.Models.Match3View;
using Assets.Core.Models.Match3View.elements;
using UnityEngine;

namespace Assets.Core.Models.Match3.elements
{
    /// <summary>
    /// Anything that stands in a cell: a piece, a bonus, a building, an item or a trigger. Its clock
    /// (StartTime) and speed are what the animation record queues its steps on.
    /// </summary>
    public class ElementBase
    {
        private static int _lastUniqueId;
        protected readonly Match3Map Map;

        public bool IsNew = true;
        public bool IsPvpBuildingTask;
        public float StartTime;
        public float Speed;
        public float Acelerate = 32f;
        public float ActivateDuration = 0.3f;
        public float CreateDuration = 0.25f;
        public float DestroyDuration = 0.25f;
        public float PreparingDuration = 0.4f;
        /// <summary>The cells of the chain that made this element.</summary>
        public readonly List<int> Chain = new List<int>();
        /// <summary>Colours that this piece may not take while it is new.</summary>
        public readonly List<string> BlockedColor = new List<string>();
        /// <summary>Score records that its animation shows, by the action that shows them.</summary>
        public readonly Dictionary<ActionType, List<ScoreRecord>> Scores = new Dictionary<ActionType, List<ScoreRecord>>();
        internal bool Modified;
        internal bool IsHarvested;

        public ElementBase(Match3Map map, ElementMatch3View description)
        {
            Map = map;
            Description = description;
            UniqueId = ++_lastUniqueId;
        }

        public string Id
        {
            get { return Description.Id; }
        }

        public int UniqueId { get; private set; }
        public ElementMatch3View Description { get; internal set; }
        public Match3Cell Cell { get; internal set; }
        public EffectBase Effect { get; private set; }

        public List<int> LinkedCells
        {
            get { return new List<int> {Cell.Id}; }
        }

        /// <summary>The element's centre on the board, in cells.</summary>
        public Vector2 Center
        {
            get { return new Vector2(Cell.Col + 0.5f, Cell.Row + 0.5f); }
        }

        /// <summary>Swaps this piece with the one in the cell, recorded as one interaction.</summary>
        public void Interact(Match3Cell cell, string direction)
        {
            var start = Map.MaxTime();
            var other = cell.Element;
            var interaction = new InteractionBase(this, other, Cell.Id, cell.Id, direction);
            Map.Record.RecordInteraction(new InteractionParams(interaction, ActionType.Interaction, start));
            var from = Cell;
            Match3Cell.Exchange(from, cell);
            from.StartTime = cell.StartTime = StartTime = other.StartTime = start + InteractionBase.Duration;
        }

        public virtual void Iteration()
        {
        }

        public virtual void IterationProcessCooldown()
        {
        }

        public virtual void Step()
        {
        }

        public virtual void EndStep()
        {
        }

        public virtual void ProcessPrepare()
        {
        }

        public void SetEffect(string id, Dictionary<string, object> node)
        {
            Effect = new EffectBase(id, node);
            Map.Record.RecordEffectCreating(new ElementEffectParams(this, Effect, Cell.Id));
        }

        /// <summary>A hit on the effect: it loses a hit point and breaks at none.</summary>
        internal void WearEffect()
        {
            Effect.Hp--;
            if (Effect.Hp > 0) return;
            Map.Record.RecordEffectDestroying(new ElementEffectParams(this, Effect, Cell.Id, ActionType.Destroy));
            Effect = null;
        }

        public void AddScore(ActionType actionType, ScoreRecord record)
        {
            List<ScoreRecord> records;
            if (!Scores.TryGetValue(actionType, out records)) Scores[actionType] = records = new List<ScoreRecord>();
            records.Add(record);
        }
    }
}
