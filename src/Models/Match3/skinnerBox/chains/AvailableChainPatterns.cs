/*
 * Finds where a single move could complete a line of three. Each class gives row and column
 * offsets from CellTo for two partner cells, which stand in a line with CellTo, and for the cell
 * whose piece would move into CellTo. Rows grow downward, so a row offset of 1 is the cell below.
 * Combine looks up all three cells through Map.At and fills CellsCombination and CellFrom only
 * when each one exists. An edge cell therefore gives an empty pattern, never a partial one. The
 * subclasses differ only in the offsets that InitCombination passes and in the Type they report.
 */
using Assets.game.match3.model.skinnerBox.chains;

namespace Assets.Core.Models.Match3.skinnerBox.chains
{
    /// <summary>
    /// A pattern given by offsets (rows, columns) from CellTo: the two partners of the line and the
    /// cell the moving piece comes from. A cell off the board leaves the pattern empty.
    /// </summary>
    public abstract class OffsetAvailableChain : AvailableChain
    {
        /// <summary>
        /// Type tells which of the patterns below this object is.
        /// </summary>
        protected OffsetAvailableChain(Match3Map map, Match3Cell cell, AvailableChainType type) : base(map, cell)
        {
            Type = type;
        }

        /// <summary>
        /// The arguments come as three (row, column) offset pairs: first partner, second partner,
        /// then the source cell. For example, with CellTo at row 3, column 0, MidleHDown asks for
        /// column -1, which is off the board, so nothing is added.
        /// </summary>
        protected void Combine(int row1, int col1, int row2, int col2, int rowFrom, int colFrom)
        {
            var first = Map.At(CellTo.Row + row1, CellTo.Col + col1);
            var second = Map.At(CellTo.Row + row2, CellTo.Col + col2);
            var from = Map.At(CellTo.Row + rowFrom, CellTo.Col + colFrom);
            // All or nothing: adding only some of the cells would leave a pattern with fewer than
            // three entries.
            if (first == null || second == null || from == null) return;
            CellsCombination.Add(first);
            CellsCombination.Add(second);
            CellsCombination.Add(from);
            // CellFrom is assigned only when all three cells exist.
            CellFrom = from;
        }
    }

    /// <summary>CellTo between two partners of its row; the piece comes from below.</summary>
    public class MidleHDown : OffsetAvailableChain
    {
        public MidleHDown(Match3Map map, Match3Cell cell) : base(map, cell, AvailableChainType.MidleHDown) { }
        /// <summary>
        /// For CellTo at (4,2), the partners are (4,1) and (4,3), and the source is (5,2), one row
        /// down.
        /// </summary>
        protected override void InitCombination() { Combine(0, -1, 0, 1, 1, 0); }
    }

    public class MidleHUp : OffsetAvailableChain
    {
        public MidleHUp(Match3Map map, Match3Cell cell) : base(map, cell, AvailableChainType.MidleHUp) { }
        /// <summary>
        /// Same row partners as MidleHDown; the source is the cell above, (row-1, col).
        /// </summary>
        protected override void InitCombination() { Combine(0, -1, 0, 1, -1, 0); }
    }

    /// <summary>CellTo between two partners of its column; the piece comes from the left.</summary>
    public class MidleVLeft : OffsetAvailableChain
    {
        public MidleVLeft(Match3Map map, Match3Cell cell) : base(map, cell, AvailableChainType.MidleVLeft) { }
        /// <summary>
        /// Partners directly above and below CellTo; a column offset of -1 puts the source on the
        /// left.
        /// </summary>
        protected override void InitCombination() { Combine(-1, 0, 1, 0, 0, -1); }
    }

    public class MidleVRight : OffsetAvailableChain
    {
        public MidleVRight(Match3Map map, Match3Cell cell) : base(map, cell, AvailableChainType.MidleVRight) { }
        /// <summary>
        /// Same vertical partners; the source is one column to the right.
        /// </summary>
        protected override void InitCombination() { Combine(-1, 0, 1, 0, 0, 1); }
    }

    /// <summary>Two partners above CellTo; the piece comes from the left.</summary>
    public class UpTwoLeft : OffsetAvailableChain
    {
        public UpTwoLeft(Match3Map map, Match3Cell cell) : base(map, cell, AvailableChainType.UpTwoLeft) { }
        /// <summary>
        /// For CellTo at (5,3), the partners are (4,3) and (3,3), and the source is (5,2).
        /// </summary>
        protected override void InitCombination() { Combine(-1, 0, -2, 0, 0, -1); }
    }

    public class UpTwoRight : OffsetAvailableChain
    {
        public UpTwoRight(Match3Map map, Match3Cell cell) : base(map, cell, AvailableChainType.UpTwoRight) { }
        /// <summary>
        /// Same two partners above; the source is one column to the right.
        /// </summary>
        protected override void InitCombination() { Combine(-1, 0, -2, 0, 0, 1); }
    }

    public class DownTwoRight : OffsetAvailableChain
    {
        public DownTwoRight(Match3Map map, Match3Cell cell) : base(map, cell, AvailableChainType.DownTwoRight) { }
        /// <summary>
        /// Partners one and two rows below CellTo; the source is on the right.
        /// </summary>
        protected override void InitCombination() { Combine(1, 0, 2, 0, 0, 1); }
    }

    public class DownTwoLeft : OffsetAvailableChain
    {
        public DownTwoLeft(Match3Map map, Match3Cell cell) : base(map, cell, AvailableChainType.DownTwoLeft) { }
        /// <summary>
        /// Partners one and two rows below; the source is on the left.
        /// </summary>
        protected override void InitCombination() { Combine(1, 0, 2, 0, 0, -1); }
    }

    /// <summary>Two partners left of CellTo; the piece comes from below.</summary>
    public class LeftTwoDown : OffsetAvailableChain
    {
        public LeftTwoDown(Match3Map map, Match3Cell cell) : base(map, cell, AvailableChainType.LeftTwoDown) { }
        /// <summary>
        /// For CellTo at (2,4), the partners are (2,3) and (2,2), and the source is (3,4).
        /// </summary>
        protected override void InitCombination() { Combine(0, -1, 0, -2, 1, 0); }
    }

    public class LeftTwoUp : OffsetAvailableChain
    {
        public LeftTwoUp(Match3Map map, Match3Cell cell) : base(map, cell, AvailableChainType.LeftTwoUp) { }
        /// <summary>
        /// Partners one and two columns left; the source is the cell above.
        /// </summary>
        protected override void InitCombination() { Combine(0, -1, 0, -2, -1, 0); }
    }

    public class RightTwoDown : OffsetAvailableChain
    {
        public RightTwoDown(Match3Map map, Match3Cell cell) : base(map, cell, AvailableChainType.RightTwoDown) { }
        /// <summary>
        /// Partners one and two columns right; the source is the cell below.
        /// </summary>
        protected override void InitCombination() { Combine(0, 1, 0, 2, 1, 0); }
    }

    public class RightTwoUp : OffsetAvailableChain
    {
        public RightTwoUp(Match3Map map, Match3Cell cell) : base(map, cell, AvailableChainType.RightTwoUp) { }
        /// <summary>
        /// Partners one and two columns right; the source is the cell above.
        /// </summary>
        protected override void InitCombination() { Combine(0, 1, 0, 2, -1, 0); }
    }

    /// <summary>Two partners above CellTo; the piece comes up from below, along the column.</summary>
    public class UpTwoDown : OffsetAvailableChain
    {
        public UpTwoDown(Match3Map map, Match3Cell cell) : base(map, cell, AvailableChainType.UpTwoDown) { }
        /// <summary>
        /// Here the source is in line with the partners, so the piece moves straight up into
        /// CellTo. For CellTo at (5,1), the partners are (4,1) and (3,1), and the source is (6,1).
        /// </summary>
        protected override void InitCombination() { Combine(-1, 0, -2, 0, 1, 0); }
    }

    public class DownTwoUp : OffsetAvailableChain
    {
        public DownTwoUp(Match3Map map, Match3Cell cell) : base(map, cell, AvailableChainType.DownTwoUp) { }
        /// <summary>
        /// Mirror of UpTwoDown: partners below, and the piece moves down from the cell above.
        /// </summary>
        protected override void InitCombination() { Combine(1, 0, 2, 0, -1, 0); }
    }

    public class RightTwoLeft : OffsetAvailableChain
    {
        public RightTwoLeft(Match3Map map, Match3Cell cell) : base(map, cell, AvailableChainType.RightTwoLeft) { }
        /// <summary>
        /// Partners to the right; the piece slides in along the row from the left.
        /// </summary>
        protected override void InitCombination() { Combine(0, 1, 0, 2, 0, -1); }
    }

    public class LeftTwoRight : OffsetAvailableChain
    {
        public LeftTwoRight(Match3Map map, Match3Cell cell) : base(map, cell, AvailableChainType.LeftTwoRight) { }
        /// <summary>
        /// Partners to the left; the piece slides in along the row from the right.
        /// </summary>
        protected override void InitCombination() { Combine(0, -1, 0, -2, 0, 1); }
    }
}
