/*
 * Carries the details of clearing an element: whether it shows visually, an effect name, the
 * element, and the affected cell ids.
 */
using System.Collections.Generic;
using Assets.Core.Models.Match3.elements;

namespace Assets.Core.Models.Match3.modelParams
{
    public class ClearElementParams
    {
        public ClearElementParams(bool visually, string effect, ElementBase element, int[] cells)
        {
            Visually = visually;
            Effect = effect;
            Element = element;
            // The given ids are copied into a new list; when cells is null, the list holds only
            // the element's own cell, so element and its Cell must be non-null then.
            Cells = cells != null ? new List<int>(cells) : new List<int>() { element.Cell.Id };
        }

        public bool Visually { get; private set; }

        public string Effect { get; private set; }

        public ElementBase Element { get; private set; }

        public List<int> Cells;
    }
}
