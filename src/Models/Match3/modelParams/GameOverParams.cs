/*
 * Carries the game-over outcome, fixed at construction: true for victory.
 */
using Assets.Core.Models.Match3.elements;

namespace Assets.Core.Models.Match3.modelParams
{
    internal class GameOverParams
    {
        public GameOverParams(bool isVictory)
        {
            IsVictory = isVictory;
        }

        public bool IsVictory { get; private set; }
    }
}
