/*
 * Turns one battle's config node into read-only fields. Each entry under cells becomes a CellView,
 * and each entry in the tasks list becomes a TaskView. BattleModel holds only the battle's id.
 */
using System.Collections.Generic;
using Assets.Core.Extensions;
using Assets.Core.Models.Match3.tasks.views;
using Assets.Core.Models.PvEMaps.zones.battles.cells;

namespace Assets.Core.Models.PvEMaps.zones.battles
{
    /// <summary>A battle's content: its type, steps or time, tasks and the cells that differ from a plain one.</summary>
    public class BattleView
    {
        public readonly string Id;
        public readonly string TypeOfBattle;
        public readonly int GameValue;
        public readonly bool NeedSpendMoves;
        public readonly int DropDownCounter;
        /// <summary>Cell index as a string to the cell's description.</summary>
        public readonly Dictionary<string, CellView> MapCells = new Dictionary<string, CellView>();
        public readonly List<TaskView> Tasks = new List<TaskView>();

        public BattleView(string id, Dictionary<string, object> node)
        {
            Id = id;
            TypeOfBattle = node.GetString("type", string.Empty);
            GameValue = node.GetInt("value");
            NeedSpendMoves = node.GetBool("need_spend_moves");
            DropDownCounter = node.GetInt("dropdown_counter");
            foreach (var pair in node.TryGetNode("cells"))
                MapCells.Add(pair.Key, new CellView((Dictionary<string, object>) pair.Value));
            // Tasks are optional: without the key, the list stays empty. Each entry must be a
            // dictionary node, or the cast throws InvalidCastException.
            if (node.ContainsKey("tasks"))
                foreach (var task in (List<object>) node["tasks"])
                    Tasks.Add(new TaskView((Dictionary<string, object>) task));
        }
    }

    public class BattleModel
    {
        /// <summary>
        /// Only the id is kept; ZoneModel fills it from the view's Id.
        /// </summary>
        public string Id;
    }
}
