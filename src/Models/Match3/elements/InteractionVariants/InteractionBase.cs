/*
 * Holds one swap's two elements and two cell ids. ElementBase.Interact builds one, records it,
 * then moves the clocks of both pieces and both cells on by Duration.
 */
namespace Assets.Core.Models.Match3.elements.InteractionVariants
{
    /// <summary>A swap of two pieces, as the record shows it.</summary>
    public class InteractionBase
    {
        /// <summary>
        /// Seconds of the swap animation. Interact sets every StartTime it touches to the recorded
        /// start plus this.
        /// </summary>
        public const float Duration = 0.2f;
        public readonly ElementBase Element;
        public readonly ElementBase Target;
        public readonly int CellFrom;
        public readonly int CellTo;
        public readonly string Direction;

        public InteractionBase(ElementBase element, ElementBase target, int cellFrom, int cellTo, string direction)
        {
            Element = element;
            Target = target;
            CellFrom = cellFrom;
            CellTo = cellTo;
            Direction = direction;
        }
    }
}
