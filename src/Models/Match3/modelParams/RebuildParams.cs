/*
 * Pairs an old and a new list of elements for a rebuild.
 */
using System.Collections.Generic;
using Assets.Core.Models.Match3.elements;

namespace Assets.Core.Models.Match3.modelParams
{
    public class RebuildParams
    {
        public RebuildParams(List<ElementBase> oldRecord, List<ElementBase> newRecord)
        {
            // Both list references are stored as given, so changes to the caller's lists show
            // here.
            OldRecord = oldRecord;
            NewRecord = newRecord;
        }

        public List<ElementBase> OldRecord { get; private set; }

        public List<ElementBase> NewRecord { get; private set; }

        /// <summary>
        /// FromBooster is left false by the constructor and set separately.
        /// </summary>
        public bool FromBooster { get; set; }
    }
}
