using System.Collections.Generic;
using System.Linq;
using Assets.Core.Models.Match3View.elements;

namespace Assets.Core.Models.Match3
{
    /// <summary>Gives the colours of new pieces, each colour in play by its weight, drawn with the map's random.</summary>
    public class ElementsGenerator
    {
        private readonly Match3Map _map;
        private WeghtProbability _probability;

        /// <summary>The colours in play: colour to its simple piece's view.</summary>
        public readonly Dictionary<string, ElementMatch3View> Elements = new Dictionary<string, ElementMatch3View>();

        public ElementsGenerator(Match3Map map)
        {
            _map = map;
            SetColors(int.MaxValue);
        }

        /// <summary>Plays the first count colours of the content.</summary>
        public void SetColors(int count)
        {
            Elements.Clear();
            _probability = new WeghtProbability(_map.SinRandom);
            foreach (var view in _map.GameManager.References.Match3View.ElementsView.Values.Where(view => view.Category == "simple").Take(count))
            {
                Elements.Add(view.Id, view);
                _probability.AddWeight(view.Id, 1);
            }
        }

        public string GetRandomSimple()
        {
            return (string) _probability.GetRandom();
        }
    }
}
