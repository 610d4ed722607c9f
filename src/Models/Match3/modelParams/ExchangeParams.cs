/*
 * Holds an exchange between two cells, an integer type, and an optional interaction id. Every
 * value is fixed at construction and read through getter-only public properties.
 */
using Assets.Core.Models.Match3.elements;

namespace Assets.Core.Models.Match3.modelParams
{
    internal class ExchangeParams
    {
        public ExchangeParams(int type, int cell1, int cell2, string interactionId = "")
        {
            Type = type;
            Cell1 = cell1;
            Cell2 = cell2;
            InteractionId = interactionId;
        }

        public int Type { get; private set; }

        public string InteractionId { get; private set; }

        public int Cell1 { get; private set; }

        public int Cell2 { get; private set; }
    }
}
