/*
 * Describes placing an element on its cell, with a visual flag and an optional animation name.
 */
using System.Collections.Generic;
using Assets.Core.Models.Match3.elements;

namespace Assets.Core.Models.Match3.modelParams
{
    public class SetElementParams
    {
        public SetElementParams(bool visually, ElementBase element, string animation = "")
        {
            Visually = visually;
            Element = element;
            // TypeForCells always starts as ActionType.Create but is a public field, so callers
            // may change it.
            TypeForCells = ActionType.Create;
            Cells = new List<int>();
            // Cells starts with just the element's cell, the same id as CellId, so Element and its
            // Cell must be non-null.
            Cells.Add(Element.Cell.Id);
            CellId = Element.Cell.Id;
            AnimationEffect = animation;
        }

        public bool Visually { get; private set; }

        public ElementBase Element { get; private set; }

        public ActionType TypeForCells;

        public List<int> Cells { get; private set; }

        public int CellId { get; private set; }

        public string AnimationEffect { get; private set; }
    }
}
