/*
 * Builds the game's content tables from the parsed root node. The constructor turns the
 * complexities, pve_maps and contents sections into dictionaries keyed by their JSON keys, builds
 * the match3 and scores views, and keeps boosters, effects and match3 as raw nodes. GameManager
 * creates it once, and Player builds its map models from PveMapViews.
 */
using System.Collections.Generic;
using Assets.Core.Extensions;
using Assets.Core.Models.Match3View;
using Assets.Core.Models.PvEMaps;
using Assets.Core.Models.PvEMaps.complexity;

namespace Assets.Core.Manager
{
    /// <summary>The game's content, read from References.json.</summary>
    public class References
    {
        public readonly Dictionary<string, BattleComplexityView> BattleComplexitiesView = new Dictionary<string, BattleComplexityView>();
        public readonly Dictionary<string, PveMapView> PveMapViews = new Dictionary<string, PveMapView>();
        public readonly Dictionary<string, ContentView> ContentViews = new Dictionary<string, ContentView>();
        public readonly Match3ContentView Match3View;
        public readonly ScoresView ScoresView;
        public readonly Dictionary<string, object> Boosters;
        public readonly Dictionary<string, object> Effects;
        public readonly Dictionary<string, object> Match3Settings;

        public References(Dictionary<string, object> node)
        {
            // GetNode throws when a section is missing, and the cast throws when an entry is not
            // an object.
            foreach (var pair in node.GetNode("complexities"))
                BattleComplexitiesView.Add(pair.Key, new BattleComplexityView((Dictionary<string, object>) pair.Value));
            foreach (var pair in node.GetNode("pve_maps"))
                PveMapViews.Add(pair.Key, new PveMapView((Dictionary<string, object>) pair.Value));
            foreach (var pair in node.GetNode("contents"))
                ContentViews.Add(pair.Key, new ContentView {Prefab = ((Dictionary<string, object>) pair.Value).GetString("prefab", string.Empty)});
            // Match3ContentView is given the whole root, not one of its sections.
            Match3View = new Match3ContentView(node);
            ScoresView = new ScoresView(node.GetNode("scores"));
            Boosters = node.GetNode("boosters");
            Effects = node.GetNode("effects");
            Match3Settings = node.GetNode("match3");
        }
    }

    /// <summary>
    /// One entry of the contents section; it keeps only the entry's prefab value.
    /// </summary>
    public class ContentView
    {
        public string Prefab;
    }
}
