/*
 * Builds the PvE map in two layers. PveMapView parses each zone node into a ZoneView, and
 * PveMapModel then makes one ZoneModel for each zone under the same key.
 */
using System.Collections.Generic;
using Assets.Core.Extensions;
using Assets.Core.Models.PvEMaps.zones;

namespace Assets.Core.Models.PvEMaps
{
    public class PveMapView
    {
        public readonly Dictionary<string, ZoneView> Match3Zones = new Dictionary<string, ZoneView>();

        public PveMapView(Dictionary<string, object> node)
        {
            foreach (var pair in node.GetNode("zones"))
                Match3Zones.Add(pair.Key, new ZoneView((Dictionary<string, object>) pair.Value));
        }
    }

    public class PveMapModel
    {
        public readonly Dictionary<string, ZoneModel> Zones = new Dictionary<string, ZoneModel>();

        public PveMapModel(PveMapView view)
        {
            // Built from a parsed view, so the view must be complete before this runs.
            foreach (var pair in view.Match3Zones) Zones.Add(pair.Key, new ZoneModel(pair.Value));
        }
    }
}
