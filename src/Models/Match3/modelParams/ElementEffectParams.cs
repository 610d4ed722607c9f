/*
 * Bundles an element, an effect, a cell id and an action type for an effect applied to an element.
 * Every value is fixed at construction; the action type is ActionType.None unless given.
 */
using Assets.Core.Models.Match3.elements;
using Assets.Core.Models.Match3.elements.InteractionVariants;

namespace Assets.Core.Models.Match3.modelParams
{
    public class ElementEffectParams
    {
        public ElementEffectParams(ElementBase element, EffectBase effect, int cellId, ActionType actionEffect = ActionType.None)
        {
            Element = element;
            Effect = effect;
            CellId = cellId;
            ActionEffect = actionEffect;
        }

        public ElementBase Element { get; private set; }

        public EffectBase Effect { get; private set; }

        public int CellId { get; private set; }

        public ActionType ActionEffect { get; private set; }
    }
}
