/*
 * Describes an action aimed at an element: action types for the element and for its cells, the
 * cells hit, an optional target cell, and damage values. Every field stays public and writable
 * after construction.
 */
using System.Collections.Generic;
using Assets.Core.Models.Match3.elements;
using Assets.Core.Models.Match3.elements.InteractionVariants;

namespace Assets.Core.Models.Match3.modelParams
{
    public class ElementTargetParams
    {
        public ElementTargetParams(ElementBase element, ActionType type, ActionType typeForCells = ActionType.None, List<int> cells = null, int targetCellId = -1, bool hideFx = false)
        {
            Type = type;
            TypeForCells = typeForCells;
            // Defaults to -1 when the caller passes no target cell.
            TargetCellId = targetCellId;
            Element = element;
            Cells = new List<int>();
            HideFx = hideFx;
            // The passed list is copied rather than kept, so later changes to the caller's list do
            // not reach Cells.
            if (cells != null)
            {
                Cells.AddRange(cells);
            }
            else
            {
                // With no cells given, the element's own cell is used, so Element.Cell must be
                // non-null here.
                Cells.Add(Element.Cell.Id);
            }
        }

        public ActionType Type;
        public List<int> Cells;
        public ElementBase Element;
        public ActionType TypeForCells;
        public int TargetCellId;
        /// <summary>
        /// Damage and CritDamage are not set by the constructor and stay 0 until other code assigns
        /// them.
        /// </summary>
        public int Damage;
        public int CritDamage;
        public bool HideFx;
    }
}
