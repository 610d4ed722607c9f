using System.Collections.Generic;

namespace Assets.Core.Models.Match3
{
    /// <summary>
    /// A swap that makes a line: the piece at CellFrom moves to CellTo. Cells holds CellFrom and the
    /// cells of the line that it joins.
    /// </summary>
    public class ChainAvailable
    {
        public int CellFrom;
        public int CellTo;
        public List<int> Cells;
        public int Weight;
    }
}
