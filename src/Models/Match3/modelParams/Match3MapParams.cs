/*
 * Holds mutable map settings: time limit, move cost, GameOwer flag.
 */
namespace Assets.Core.Models.Match3.modelParams
{
    public class Match3MapParams
    {
        public int TimeLimit { get; set; }
        public int MoveCost { get; set; }
        public bool GameOwer { get; set; }
    }
}
