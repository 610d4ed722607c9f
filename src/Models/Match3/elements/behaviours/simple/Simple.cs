using Assets.Core.Models.Match3View.elements;

namespace Assets.Core.Models.Match3.elements.behaviours.simple
{
    /// <summary>A plain piece of one colour.</summary>
    public class Simple : ElementBase
    {
        public Simple(Match3Map map, ElementMatch3View description) : base(map, description)
        {
        }
    }
}
