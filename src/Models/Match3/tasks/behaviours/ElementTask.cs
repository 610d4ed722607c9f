namespace Assets.Core.Models.Match3.tasks.behaviours
{
    /// <summary>Counts the elements of one id that leave the board (destroyed, or collected).</summary>
    public class ElementTask : TaskBase
    {
        public string ElementId;
    }
}
