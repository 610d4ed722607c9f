/*
 * A damage booster whose cells form a block of Height rows by Width columns (3 by 3 by default)
 * around the chosen cell, clipped at the board edges.
 */
using Assets.Core.Extensions;


namespace Assets.Core.Models.Match3.boosters
{
    public class AreaDamageBooster : DamageBooster
    {
        public int Height { get; protected set; }
        public int Width { get; protected set; }

        public AreaDamageBooster(Match3Map map, string id, System.Collections.Generic.Dictionary<string, object> descrNode)
            : base(map, id, descrNode)
        {
            Height = descrNode.GetInt("height", 3);
            Width = descrNode.GetInt("width", 3);
        }

        protected override System.Collections.Generic.List<Match3Cell> GetCells(int cellId)
        {
            Match3Cell cell = Map[cellId];

            var cells = new System.Collections.Generic.List<Match3Cell>();
            var sHeight = 0f;
            var sWidth = 0f;
            // For even sizes the block is shifted half a cell forward: with Height 2 and row 5 the
            // row range is 5 to 6.
            if (Height % 2 == 0)
            {
                sHeight = 0.5f;
            }
            if (Width % 2 == 0)
            {
                sWidth = 0.5f;
            }
            // Rows are spanned by Height and columns by Width.
            for (int i = (int) (cell.Row - (Height - 1f)/2 + sHeight); i <= (int) (cell.Row + (Height - 1f)/2 + sHeight); i++)
            {
                for (int j = (int) (cell.Col - (Width - 1f)/2+sWidth); j <= (int) (cell.Col + (Width - 1f)/2+sWidth); j++)
                {
                    // The unbraced if guards only the Add below. KeysMassive is indexed by [row,
                    // column] to get the cell id.
                    if (i < Match3Map.Height && j < Match3Map.Width && i>=0 && j>=0)

                    cells.Add(Map[Map.KeysMassive[i, j]]);
                }
            }
            // The list holds at most Height times Width cells, and fewer near the edges.
            return cells;
        }
    }
}
