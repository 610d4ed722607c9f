/*
 * Pairs an interaction with an action type and an optional start time, which is -1 when none is
 * passed.
 */
using Assets.Core.Models.Match3.elements;
using Assets.Core.Models.Match3.elements.InteractionVariants;

namespace Assets.Core.Models.Match3.modelParams
{
    public class InteractionParams
    {
        public InteractionParams(InteractionBase interaction, ActionType type, float startTime = -1f)
        {
            Interaction = interaction;
            Type = type;
            StartTime = startTime;
        }

        public InteractionBase Interaction { get; private set; }

        /// <summary>
        /// Unlike the read-only properties, Type is a public field and can be changed after
        /// construction.
        /// </summary>
        public ActionType Type;

        public float StartTime { get; private set; }
    }
}
