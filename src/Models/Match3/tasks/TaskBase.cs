namespace Assets.Core.Models.Match3.tasks
{
    /// <summary>A goal of the battle: Count of Value done.</summary>
    public class TaskBase
    {
        public string Type;
        public int Value;
        public int Count;

        public bool IsComplete
        {
            get { return Count >= Value; }
        }
    }
}
