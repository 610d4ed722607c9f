using System.Collections.Generic;
using Assets.Core.Models.Match3.elements;
using Assets.Core.Models.Match3.elements.behaviours.bonus;
using Assets.Core.Models.Match3.modelParams;

namespace Assets.Core.Models.Match3
{
    /// <summary>
    /// One place of the board: its element, the trigger under it, its role (creator, dropdown exit,
    /// teleport) and the clocks that the animation record queues on.
    /// </summary>
    public class Match3Cell
    {
        private readonly Match3Map _map;
        private readonly Dictionary<LinkDirection, Match3Cell> _links = new Dictionary<LinkDirection, Match3Cell>();

        public Match3Cell(Match3Map map, int id, int row, int col)
        {
            _map = map;
            Id = id;
            Row = row;
            Col = col;
        }

        public int Id { get; private set; }
        public int Row { get; private set; }
        public int Col { get; private set; }
        public ElementBase Element { get; private set; }
        /// <summary>A task element under the piece (ice): it goes when the piece above it is cleared.</summary>
        public ElementBase Trigger { get; private set; }
        public bool IsCreator;
        public bool IsDropdown;
        public float StartTime;
        public float CreateTime;
        public float SendTime;

        /// <summary>The cell that a piece here moves on to through the teleport.</summary>
        internal Match3Cell TeleportOut { get; private set; }

        public bool IsEmpty
        {
            get { return Element == null; }
        }

        /// <summary>The skinner box has decided this new piece's colour.</summary>
        public bool IsModified
        {
            get { return Element != null && Element.Modified; }
            set { Element.Modified = value; }
        }

        internal void Link(Match3Map map)
        {
            if (Row > 0) _links[LinkDirection.Up] = map[map.KeysMassive[Row - 1, Col]];
            if (Row < Match3Map.Height - 1) _links[LinkDirection.Down] = map[map.KeysMassive[Row + 1, Col]];
            if (Col > 0) _links[LinkDirection.Left] = map[map.KeysMassive[Row, Col - 1]];
            if (Col < Match3Map.Width - 1) _links[LinkDirection.Right] = map[map.KeysMassive[Row, Col + 1]];
        }

        /// <summary>The up, down, left and right neighbours that the board has.</summary>
        public Dictionary<LinkDirection, Match3Cell> GetCrossLinks()
        {
            return _links;
        }

        internal static void Exchange(Match3Cell first, Match3Cell second)
        {
            var element = first.Element;
            first.Put(second.Element);
            second.Put(element);
        }

        private void Put(ElementBase element)
        {
            Element = element;
            if (element != null) element.Cell = this;
        }

        public void SetAsTeleportIn(Match3Cell teleportOut)
        {
            TeleportOut = teleportOut;
        }

        public void SetTaskElement(string id, bool visually)
        {
            Trigger = Build(id);
            if (visually) _map.Record.RecordElCreating(new SetElementParams(true, Trigger));
        }

        /// <summary>Puts a new element of that id here (over any that was); visually records its creation.</summary>
        public ElementBase SetElement(string id, bool visually)
        {
            var element = Build(id);
            Put(element);
            element.Chain.Add(Id);
            if (visually) _map.Record.RecordElCreating(new SetElementParams(true, element));
            return element;
        }

        private ElementBase Build(string id)
        {
            var view = _map.GameManager.References.Match3View.ElementsView[id];
            var element = (ElementBase) Factory.FactoryManager.Factory.Build(typeof (ElementBase), view.Type, _map, view);
            element.Cell = this;
            element.StartTime = StartTime;
            return element;
        }

        /// <summary>
        /// Takes the element away (recorded, counted by its tasks); with activateBonus a bonus fires
        /// its line.
        /// </summary>
        public void ClearElement(int[] cells, bool visually, string effect, bool activateBonus)
        {
            var element = Element;
            if (element == null) return;
            _map.Record.RecordElHarvesting(new ClearElementParams(visually, effect, element, cells));
            Element = null;
            _map.CountTask(element.Id);
            var bonus = element as BonusElementBase;
            if (activateBonus && bonus != null) bonus.Fire();
        }

        /// <summary>The trigger goes at the start given: when the piece above it went.</summary>
        internal void ClearTrigger(float startTime)
        {
            if (Trigger == null) return;
            Trigger.StartTime = startTime;
            _map.Record.RecordElHarvesting(new ClearElementParams(_map.Visually, string.Empty, Trigger, null));
            _map.CountTask(Trigger.Id);
            Trigger = null;
        }

        /// <summary>Fires the bonus here now: it goes and clears its line.</summary>
        public void ActivateElement()
        {
            ClearElement(null, _map.Visually, string.Empty, true);
        }

        /// <summary>Anything but a hole, and an item, which leaves only through an exit.</summary>
        public bool IsDestroyable()
        {
            return Element != null && Element.Description.Category != "empty" && !_map.IsDropdown(this);
        }
    }
}
