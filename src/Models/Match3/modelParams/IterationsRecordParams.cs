/*
 * Wraps a Match3MapActionsRecord in a read-only property for passing it on.
 */
using Assets.Core.Models.Match3.elements;

namespace Assets.Core.Models.Match3.modelParams
{
    internal class IterationsRecordParams
    {
        public IterationsRecordParams(Match3MapActionsRecord record)
        {
            IterationsRecord = record;
        }

        public Match3MapActionsRecord IterationsRecord { get; private set; }
    }
}
