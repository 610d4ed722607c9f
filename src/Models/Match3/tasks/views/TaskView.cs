using System.Collections.Generic;
using Assets.Core.Extensions;

namespace Assets.Core.Models.Match3.tasks.views
{
    /// <summary>A battle's task description: its type, the element it counts and the goal.</summary>
    public class TaskView
    {
        public readonly string Type;
        public readonly string ElementId;
        public readonly int Value;

        public TaskView(Dictionary<string, object> node)
        {
            Type = node.GetString("type", "element");
            ElementId = node.GetString("element", string.Empty);
            Value = node.GetInt("value");
        }
    }
}
