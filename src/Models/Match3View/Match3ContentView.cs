/*
 * Parses the match-3 content node into lookups keyed by the node's own keys: element descriptions,
 * and announcers with their sound and effect names. ScoresView reads the points and colours nodes
 * and queries them on demand. ScoreRecord is the data that ElementBase.AddScore files under an
 * action type.
 */
using System.Collections.Generic;
using Assets.Core.Extensions;
using Assets.Core.Models.Match3View.elements;
using UnityEngine;

namespace Assets.Core.Models.Match3View
{
    /// <summary>The match-3 content: element descriptions and the turn announcers.</summary>
    public class Match3ContentView
    {
        /// <summary>
        /// Keyed by element id; the same key is also passed in as the ElementMatch3View's Id.
        /// </summary>
        public readonly Dictionary<string, ElementMatch3View> ElementsView = new Dictionary<string, ElementMatch3View>();
        public readonly Dictionary<string, AnnouncerView> AnnouncersView = new Dictionary<string, AnnouncerView>();

        public Match3ContentView(Dictionary<string, object> node)
        {
            foreach (var pair in node.GetNode("elements"))
                ElementsView.Add(pair.Key, new ElementMatch3View(pair.Key, (Dictionary<string, object>) pair.Value));
            foreach (var pair in node.GetNode("announcers"))
            {
                var announcer = (Dictionary<string, object>) pair.Value;
                // A missing sound or fx key gives an empty string, so neither field is null.
                AnnouncersView.Add(pair.Key, new AnnouncerView
                {
                    SoundFx = announcer.GetString("sound", string.Empty),
                    FxEffect = announcer.GetString("fx", string.Empty)
                });
            }
        }
    }

    public class AnnouncerView
    {
        public string SoundFx;
        public string FxEffect;
    }

    /// <summary>Points of each chain shape (and of "step"), and the colour of each piece colour's first letter.</summary>
    public class ScoresView
    {
        private readonly Dictionary<string, object> _points;
        private readonly Dictionary<string, object> _colors;

        public ScoresView(Dictionary<string, object> node)
        {
            _points = node.GetNode("points");
            _colors = node.GetNode("colors");
        }

        /// <summary>
        /// Reads the stored points node on every call; nothing is converted or cached up front.
        /// </summary>
        public int GetPoints(string type)
        {
            return _points.GetInt(type);
        }

        public string GetColor(string key)
        {
            // A key with no colour gives an empty string rather than null.
            return _colors.GetString(key, string.Empty);
        }
    }

    public class ScoreRecord
    {
        public string Type;
        public int CellId;
        public string Color;
        public int Points;
        public Vector2 Shift;
    }
}
